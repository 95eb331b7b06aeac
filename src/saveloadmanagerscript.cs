/*
 * Saves and restores game state, and streams saved items into the scene near the player. preSave
 * copies the player, time and item state into save. Load clears the world, reads the file under
 * itemsLock and resets every item's spawned flag. The worker Upd2 and Update take turns through
 * masikmag. While it is true, the thread collects unspawned items near the player, or in the
 * inventory, into toSpawn and then clears the flag. Update then spawns each one, restores its
 * component state and the links between items of the same batch, and sets the flag again once the
 * save is read or no load is pending.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Threading;

public partial class saveloadmanagerscript : MonoBehaviour
{
    private pickupable inventoryItem;
    public buildingscript startHouse;
    public List<tosaveitemscript> spawneditems;
    public bool finishedReadingSaveFile;

    /// <summary>
    /// Queued removals from save.items, which Upd2 drains in later passes.
    /// </summary>
    public List<itemclass> toDeleteItems;

    [System.Serializable]
    public class saveclass
    {       
        public itemclass i;
    }

    [System.Serializable]
    public class prefabobj
    {
        public GameObject prefab;
        public string id;
    }
    /// <summary>
    /// FindPrefabGameObject(string) searches this list in order, and the first matching id wins.
    /// </summary>
    public List<prefabobj> prefabIds;
    public static saveloadmanagerscript S;



    public mainsaveclass save;
    public mainscript M;

    private Thread th;

    public Vector3 playerPos;
    public List<itemclass> toSpawn;
    /// <summary>
    /// Turn flag: true lets Upd2 scan once, and false lets Update spawn the result.
    /// </summary>
    public volatile bool masikmag;
    /// <summary>
    /// Guards save.items and toDeleteItems, which the worker thread and the main thread both use.
    /// </summary>
    public readonly object itemsLock = new object();
    private GameObject spawnedObject;

    public void preSave()
    {
        // Brings each item record up to date from its live object before the record is saved.
        foreach(tosaveitemscript S in spawneditems)
        {
            S.RefreshItem();
        }
        save.seed = mainscript.M.seed;
        save.time = mainscript.M.napszak.t;
        if(save.player == null)
        {
            save.player = new customtransform();
        }
        // Stored relative to M.nG; PlayerStuffLoad adds M.nG's world position back on load.
        Vector3 pos = M.nG.transform.InverseTransformPoint(M.player.transform.position);
        save.player.pos = v3tof(pos);
        save.player.rot = v3tof(M.player.transform.eulerAngles);

        save.slotSelected = M.player.selectedInv;


        // Scans roads in order and stops at the sixth road in a row that is not closer than the
        // best so far. The result is the best seen before the stop, not necessarily the nearest
        // overall, and with no roads it stays 0.
        float minDist = float.MaxValue;
        int notCloser = 0;
        int index = 0;
        foreach(newGenScript.road R in mainscript.M.nG.roads)
        {
            float dist = (R.ct.pos - pos).magnitude;
            if(dist < minDist)
            {
                minDist = dist;
                // IndexOf searches again from the start to find R's position.
                index = mainscript.M.nG.roads.IndexOf(R);
                notCloser = 0;
            }
            else
            {
                if(notCloser >= 5)
                {
                    break;
                }
                notCloser++;
            }
        }
        save.closestRoadIndex = index;
        save.date = System.DateTime.Now.ToString("yyyy.MM.dd. HH:mm");
        save.version = Application.version;
        save.StartCar = mainscript.M.StartCar;
    }
    public void preLoad()
    {
        // Cleared here and set again at the end of postLoad; during a load, Update does not re-arm
        // masikmag in between.
        finishedReadingSaveFile = false;
        mainscript.M.RemoveAll();       
    }
    public void postLoad()
    {
        lock (itemsLock)
        {
            // Marks every item unspawned, so the worker tests all of them against the player
            // position again.
            foreach(itemclass i in save.items)
            {
                i.spawned = false;
            }
        }
        mainscript.M.napszak.tekeres = save.time;
        PlayerStuffLoad();
        startHouse.memory = save.startHouse;
        startHouse.RefreshFromMemory();

        finishedReadingSaveFile = true;
    }
    public void PlayerStuffLoad()
    {
        // The player's position and startPos both become the saved offset plus M.nG's world
        // position.
        mainscript.M.player.startPos = mainscript.M.player.transform.position = mainscript.M.nG.transform.position + ftov3(save.player.pos);
        mainscript.M.player.transform.eulerAngles = ftov3(save.player.rot);
    }
    private void OnDestroy()
    {
        try
        {
            th.Abort();
        }
        catch
        {
            Debug.Log("CLOG mag abort hiba: stuff in memory checking core", gameObject);
        }
    }
    public void Load(string pP)
    {
        Debug.Log("CLOG saveloadmanager Load: " + pP);
        if (File.Exists(pP))
        {
            preLoad();
            // Held while save is replaced, so Upd2's locked sections see either the old object or
            // the new one.
            lock (itemsLock)
            {
                save = ReadSave(pP);
            }
            postLoad();
        }
        else
        {
            Debug.Log("file not exists: " + pP);
            // A missing file goes back to the menu scene without calling preLoad, so the current
            // world is left as it is.
            SceneManager.LoadScene("SceneMenu");
        }
    }
    public GameObject FindPrefabGameObject(string id)
    {
        foreach(prefabobj P in prefabIds)
        {
            if(P.id == id)
            {
                return P.prefab;
            }
        }
        return null;
    }
    public GameObject FindPrefabGameObject(int id)
    {
        // Returns items[id] when 0 ≤ id < Length and null otherwise: id 3 with 10 entries gives
        // items[3], while id −1 or 10 gives null.
        for(int i = 0; i<itemdatabase.d.items.Length; i++)
        {
            if(i == id)
            {
                return itemdatabase.d.items[i];
            }
        }
        return null;
    }
    private void Awake()
    {
        Debug.Log("CLOG saveloadmanager AWAKE");
        // M.FStart runs before FStart starts the worker, which reads mainscript.M.Settings.
        S = this;
        save = new mainsaveclass();
        save.items = new List<itemclass>();
        save.buildings = new List<buildingclass>();
        M.FStart();
        FStart();
    }
    /// <summary>
    /// Both helpers use three-element arrays in x, y, z order, so ftov3 needs at least three
    /// entries.
    /// </summary>
    public static float[] v3tof(Vector3 v)
    {
        return new float[] { v.x, v.y, v.z };
    }
    public static Vector3 ftov3(float[] f)
    {
        return new Vector3( f[0],f[1],f[2] );
    }
    public void FStart()
    {
        Debug.Log("CLOG saveloadmanager START");
        th = new Thread(new ThreadStart(Upd2));
        th.Start();
    }
    public void Upd2()
    {
        while (true)
        {
            lock (itemsLock)
            {
                // Always removes index 0 while i rises and Count falls, so a pass removes about
                // half the queue. Four entries lose two, and the rest go in later passes of the
                // endless loop.
                for (int i = 0; i < toDeleteItems.Count; i++)
                {
                    save.items.Remove(toDeleteItems[0]);
                    toDeleteItems.RemoveAt(0);
                }
            }
            if (masikmag)
            {
                Thread.Sleep(10);
                lock (itemsLock)
                {
                    int count = save.items.Count;
                    for (int i = 0; i < count; i++)
                    {
                        if (!save.items[i].spawned)
                        {
                            Vector3 pos = new Vector3(save.items[i].t.pos[0], save.items[i].t.pos[1], save.items[i].t.pos[2]);
                            // An item qualifies within 60% of the draw distance (600 units when it
                            // is 1000), or when it sits in the inventory.
                            if (Vector3.Distance(playerPos, pos) < mainscript.M.Settings.FDrawDistance*0.6f || save.items[i].inInventory != 0)
                            {
                                if (!toSpawn.Contains(save.items[i]))
                                {
                                    toSpawn.Add(save.items[i]);
                                }
                                // Every other unspawned item within 250 units of a qualifying one
                                // joins the batch, because Update resolves part and attachment
                                // links only within one batch.
                                for (int j = 0; j < count; j++)
                                {
                                    if (!save.items[j].spawned)
                                    {
                                        Vector3 pos2 = new Vector3(save.items[j].t.pos[0], save.items[j].t.pos[1], save.items[j].t.pos[2]);
                                        if (Vector3.Distance(pos, pos2) < 250 && !toSpawn.Contains(save.items[j]))
                                        {
                                            toSpawn.Add(save.items[j]);
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
                masikmag = false;
            }
        }

    }
    private void Update()
    {
        if (mainscript.M.loaded || !mainscript.M.load)
        {
            playerPos = mainscript.M.nG.transform.InverseTransformPoint(mainscript.M.player.transform.position);
        }
        else
        {
           // While a load is in progress the player position is pushed far away, so only inventory
           // items and their neighbours within 250 units qualify.
           playerPos = new Vector3(100000, 100000, 100000);
        }
        // Runs only while the worker is idle, so the two threads do not touch toSpawn at the same
        // time.
        if(!masikmag)
        {
            List<parentinf> parents = new List<parentinf>();
            foreach(itemclass i in toSpawn)
            {
                if (!i.spawned)
                {
                    // Marked before spawning, so an item whose spawn fails is not tried again.
                    i.spawned = true;                   
                    parents.Add(new parentinf(SpawnItem(i, new Vector3(i.t.pos[0], i.t.pos[1], i.t.pos[2])), i));
                }


            }          
            toSpawn.Clear();
            // Second pass: restores saved state once every object of the batch exists, so
            // references between them can be resolved.
            foreach(parentinf p in parents)
            {
                // An item whose prefab could not be spawned has no object to restore into.
                if (p.g == null)
                {
                    continue;
                }
                // Each block has its own try, so a failure in one component still leaves the
                // others to be restored.
                try
                {                    
                    if (p.i.c.partslots != null)
                    {
                        foreach (partslotscript.saveclass s in p.i.c.partslots)
                        {
                            if (s.part != null)
                            {
                                foreach (parentinf a in parents)
                                {

                                    // A reference comparison: the slot's saved part must be the
                                    // very same object as another batch item's part record.
                                    if (s.part == a.i.c.part)
                                    {
                                        p.g.GetComponent<tosaveitemscript>().partslots[s.id].part = a.g.GetComponent<tosaveitemscript>().part;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    Debug.Log("CLOG load/spawn Error: " + p.i.Id + ", " + p.g.name + ", partslots");
                }
                    try
                {                   
                    if (p.i.c.tank != null )
                    {
                        tankscript tank = p.g.GetComponent<tosaveitemscript>().tank;
                        tank.F.h2o = p.i.c.tank.h2o;
                        tank.F.alcohol = p.i.c.tank.alcohol;
                        tank.F.fuel = p.i.c.tank.fuel;
                        tank.F.oil = p.i.c.tank.oil;
                        tank.F.blood = p.i.c.tank.blood;
                        tank.F.C = p.i.c.tank.C;
                        tank.F.maxC = p.i.c.tank.maxC;
                    }
                }
                catch
                {
                    Debug.Log("CLOG load/spawn Error: " + p.i.Id + ", " + p.g.name + ", tank");
                }
                   try
                {


                    if (p.i.c.ammo != null)
                    {
                        ammoscript A = p.g.GetComponent<tosaveitemscript>().ammo;
                        A.ammo = p.i.c.ammo.ammo;
                        A.tipus = p.i.c.ammo.tipus;
                    }
                }
                catch
                {
                    Debug.Log("CLOG load/spawn Error: " + p.i.Id + ", " + p.g.name + ", ammo");
                }
                    try
                {
                   if (p.i.c.weapon != null)
                    {
                        weaponscript W = p.g.GetComponent<tosaveitemscript>().weapon;
                        W.ammo = p.i.c.weapon.ammo;
                        W.bbr = p.i.c.weapon.bbr;
                        W.FRValue = p.i.c.weapon.FRValue;
                        W.Refresh();
                    }
                }
                catch
                {
                    Debug.Log("CLOG load/spawn Error: " + p.i.Id + ", " + p.g.name + ", weapon");
                }
                  try
                {
                    if (p.i.c.usable != null)
                    {

                        p.g.GetComponent<tosaveitemscript>().usable.Refresh(p.i.c.usable);
                    }
                }
                catch
                {
                    Debug.Log("CLOG load/spawn Error: " + p.i.Id + ", " + p.g.name + ", usable");
                }
                   try
                {
                    if (p.i.c.tankcaps != null)
                    {
                        List<tankcapscript> caps = p.g.GetComponent<tosaveitemscript>().tankcaps;
                        // Saved lists apply by position, and the live list sets the count; a
                        // shorter saved list throws into the catch below.
                        for(int i = 0; i< caps.Count; i++)
                        {
                            caps[i].valve = p.i.c.tankcaps[i].valve;
                            caps[i].UpdCap();
                        }
                    }
                }
                catch
                {
                    Debug.Log("CLOG load/spawn Error: " + p.i.Id + ", " + p.g.name + ", tankcaps");
                }
                   try
                {
                    if(p.i.c.partcscripts != null)
                    {
                        List<partconditionscript> P = p.g.GetComponent<tosaveitemscript>().partcscripts;
                        for (int i = 0; i < P.Count; i++)
                        {
                            P[i].tipus = p.i.c.partcscripts[i].tipus;
                            P[i].state = p.i.c.partcscripts[i].state;
                            P[i].state2 = p.i.c.partcscripts[i].state2;
                            P[i].state3 = p.i.c.partcscripts[i].state3;
                            P[i].UseMatList = p.i.c.partcscripts[i].UseMatList;
                            P[i].UseMesList = p.i.c.partcscripts[i].UseMesList;
                            P[i].UseGoList = p.i.c.partcscripts[i].UseGoList;
                            P[i].DontUseWorn = p.i.c.partcscripts[i].DontUseWorn;
                            P[i].color = new Color(p.i.c.partcscripts[i].color[0], p.i.c.partcscripts[i].color[1], p.i.c.partcscripts[i].color[2]);
                            P[i].Refresh();
                            P[i].loaded = true;
                        }
                    }
                }
                catch
                {
                    Debug.Log("CLOG load/spawn Error: " + p.i.Id + ", " + p.g.name + ", partconditionscript");
                }
                  try
                {

                    if (p.i.c.attachs != null)
                    {
                        if (p.g.GetComponent<attachgripscript>())
                        {
                            p.g.GetComponent<attachgripscript>().FStart();
                        }
                        List<attachablescript> A =  p.g.GetComponent<tosaveitemscript>().attachs;
                        for (int i = 0; i < A.Count; i++)
                        {
                            if (p.i.c.attachs[i].target != null )
                            {
                                foreach (parentinf T in parents)
                                {
                                    if (T.i.c.attachtargets != null)
                                    {
                                        foreach (attachTargetscript.saveclass A2 in T.i.c.attachtargets)
                                        {
                                            if (A2 == p.i.c.attachs[i].target)
                                            {
                                                // The position of the saved target in that item's
                                                // target records picks the matching live attach
                                                // target.
                                                A[i].Attach(T.g.GetComponent<tosaveitemscript>().attachtargets[T.i.c.attachtargets.IndexOf(p.i.c.attachs[i].target)]);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    
                }
                catch
                {
                    Debug.Log("CLOG load/spawn Error: " + p.i.Id + ", " + p.g.name + ", attachs");
                }
                   try
                {
                    if (p.i.c.meters != null)
                    {
                        List<meterscript> meters = p.g.GetComponent<tosaveitemscript>().meters;
                        for (int i = 0; i < meters.Count; i++)
                        {
                            for(int m = 0; m<meters[i].mutatok.Count; m++)
                            {
                                // Pointers and dials are also matched by position within each
                                // meter.
                                meters[i].mutatok[m].value = p.i.c.meters[i].mutatoValues[m];
                            }
                            for (int s = 0; s < meters[i].szamlapok.Count; s++)
                            {
                                meters[i].szamlapok[s].ChangeValue(p.i.c.meters[i].szamlapValues[s]);
                            }
                        }
                    }
                }
                catch
                {
                    Debug.Log("CLOG load/spawn Error: " + p.i.Id + ", " + p.g.name + ", meters");
                }
                  try
                {
                    // inInventory 3 selects slot 2.
                    if (p.i.inInventory != 0)
                    {
                        inventoryItem = p.g.GetComponent<pickupable>();
                        if (inventoryItem == null && p.g.GetComponent<childunparent>() != null)
                        {
                            inventoryItem = p.g.GetComponent<childunparent>().g.GetComponent<pickupable>();
                        }
                        if (inventoryItem != null)
                        {
                            inventoryItem.FStart();
                            M.player.InvSwitchTo(p.i.inInventory - 1);
                            // Empties the slot, picks the item into it, then restores the saved
                            // selection.
                            M.player.Drop();
                            M.player.Pickup(inventoryItem);
                            M.player.InvSwitchTo(save.slotSelected);
                        }
                    }
                }
                catch
                {
                    Debug.Log("CLOG load/spawn Error: " + p.i.Id + ", " + p.g.name + ", inventoryba rakas");
                }
            }
            // Re-arms the worker only after the save is fully read, or when no load is requested.
            if ((finishedReadingSaveFile || !M.load)) 
            {
                masikmag = true;
            }
        }
    }
    public GameObject SpawnItem(itemclass i, Vector3 v)
    {
        spawnedObject = null;
        try
        {
            // An unknown Id makes FindPrefabGameObject return null, so Instantiate throws and
            // spawnedObject stays null.
            spawnedObject = Instantiate(FindPrefabGameObject(i.Id), mainscript.M.nG.transform.TransformPoint(v), Quaternion.Euler(i.t.rot[0], i.t.rot[1], i.t.rot[2]));
        }
        catch
        {
            Debug.Log("CLOG saveloadmanager SpawnItem 620; "+ i.Id);
        }
        
        // A wrapper prefab without tosaveitemscript hands over to its childunparent target, after
        // optionally zeroing its rotation and detaching its children.
        if (spawnedObject != null && spawnedObject.GetComponent<tosaveitemscript>() == null && spawnedObject.GetComponent<childunparent>() != null)
        {
            childunparent C = spawnedObject.GetComponent<childunparent>();
            if(C.resetrotation)
            {
                spawnedObject.transform.eulerAngles = Vector3.zero;
            }
            if(C.manualUnparent)
            {
                spawnedObject.transform.DetachChildren();
            }
            spawnedObject = C.g;
        }
        // Falls into the catch when spawnedObject is null or lacks tosaveitemscript; the object is
        // returned either way.
        try
        {
            spawnedObject.GetComponent<tosaveitemscript>().item = i;
            spawnedObject.GetComponent<tosaveitemscript>().Fstart();
        }
        catch
        {
            Debug.Log("!!!!!!!!!!!!!CLOG CATCH SAVELOADMANAGERSCRIPT LERAKAS line 562");
        }
        return spawnedObject;
    }

}
/// <summary>
/// Pairs a spawned object with its saved record; g is null when spawning failed.
/// </summary>
public class parentinf
{
    public GameObject g;
    public itemclass i;
    public parentinf(GameObject pG, itemclass pI)
    {
        g = pG;
        i = pI;
    }
}

[System.Serializable]
public class mainsaveclass
{
    public int seed;
    public float time;

    public float distDriven;

    public string date;
    public string version;


    public int StartCar;

    /// <summary>
    /// pos is relative to M.nG, and preSave leaves scale null.
    /// </summary>
    public customtransform player;

    public int slotSelected;

    /// <summary>
    /// Position in M.nG.roads found by preSave's early-stopping scan.
    /// </summary>
    public int closestRoadIndex;

    public buildingclass startHouse;
    public List<buildingclass> buildings;

    public List<itemclass> items;
}

[System.Serializable]
public class customtransform
{
    public float[] pos;
    public float[] rot;
    public float[] scale;
    public itemclass i;

    public void SetPos(Vector3 v)
    {
        pos = saveloadmanagerscript.v3tof(v);
    }
    public void SetRot(Vector3 v)
    {
        rot = saveloadmanagerscript.v3tof(v);
    }
    public void SetScale(Vector3 v)
    {
        scale = saveloadmanagerscript.v3tof(v);
    }
    public customtransform(Vector3 ppos, Vector3 prot, Vector3 pscale)
    {
        pos = saveloadmanagerscript.v3tof(ppos);
        rot = saveloadmanagerscript.v3tof(prot);
        scale = saveloadmanagerscript.v3tof(pscale);
    }
    /// <summary>
    /// Leaves every array and i null.
    /// </summary>
    public customtransform()
    {
    }
}

[System.Serializable]
public class buildingclass
{
    public int id;
    public List<usablescript.saveclass> doors;
    [System.Serializable]
    public class button
    {
        public bool value;
        public List<bool> broken;
        public button(bool v, List<bool> b)
        {
            value = v;
            // Copies b, so later changes to the caller's list do not reach this button.
            broken = new List<bool>(b);
        }
    }
    public List<button> buttons;

    public buildingclass()
    {
        buttons = new List<button>();
        doors = new List<usablescript.saveclass>();
    }
    public buildingclass(int pId)
    {
        id = pId;
        buttons = new List<button>();
        doors = new List<usablescript.saveclass>();
    }
}
[System.Serializable]
public class itemclass
{
    /// <summary>
    /// Set when Update spawns the item, and reset for all items by postLoad.
    /// </summary>
    public bool spawned;

    /// <summary>
    /// Index into itemdatabase.d.items, which SpawnItem uses to pick the prefab.
    /// </summary>
    public int Id;
    /// <summary>
    /// 0 when the item is not in the inventory, otherwise the slot number plus one.
    /// </summary>
    public int inInventory;
    public customtransform t;
    public scriptholder c;
}

/// <summary>
/// A null field means the item has no such component, and Update restores only the non-null ones.
/// </summary>
[System.Serializable]
public class scriptholder
{
    public List<partslotscript.saveclass> partslots;
    public partscript.saveclass part;
    public tankscript.saveclass tank;
    public ammoscript.saveclass ammo;
    public weaponscript.saveclass weapon;
    public usablescript.saveclass usable;
    public List<tankcapscript.saveclass> tankcaps;
    public List<partconditionscript.saveclass> partcscripts;
    public List<attachablescript.saveclass> attachs;
    public List<attachTargetscript.saveclass> attachtargets;
    public List<meterscript.saveclass> meters;
}
