/*
 * Keeps a save record (itemclass) in step with a scene object so the save/load manager can store
 * and restore it. On Start the object joins the manager's spawned list and caches its component
 * scripts. Fstart then attaches a record, creating one in the shared save list if needed, and
 * RefreshItem copies the transform and per-component state into it. Until started, Update waits
 * for the root item of its hierarchy to start first. Once started, the item is destroyed beyond
 * draw distance, and OnDestroy either queues its record for deletion or refreshes it and marks it
 * unspawned.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
public class tosaveitemscript : MonoBehaviour {
	public Transform bugT;
	public int id;
	public bool debuglog;
	public bool manualStart;
	public bool removeFromMemory;
	public string prefab;
	public itemclass item;
	public float startTime;
	public bool started;
	public bool started2;
	public Vector3 startPos;
	public Rigidbody RB;
	public pickupable P;
	float dist;
	public bool refreshedself;
	public List<partslotscript> partslots;
	public partscript part;
	public tankscript tank;
	public ammoscript ammo;
	public weaponscript weapon;
	public usablescript usable;
	public List<tankcapscript> tankcaps;
	public List<partconditionscript> partcscripts;
	public List<attachablescript> attachs;
	public List<attachTargetscript> attachtargets;
	public List<meterscript> meters;
	void Awake () {
		// Unparents the object as soon as it is created; any parenting happens after this point.
		transform.parent = null;
	}
	void Start () {
		startTime = Time.time;
		// Stored in nG's local space so Update can put the object back at the same spot relative
		// to nG while loading.
		startPos = mainscript.M.nG.transform.InverseTransformPoint(transform.position);
		if (GetComponent<Rigidbody>() != null){
			RB = GetComponent<Rigidbody>();
		}
		// Undone in OnDestroy.
		saveloadmanagerscript.S.spawneditems.Add(this);
		// Skips the caching when Fstart2 has already run, for example when called from elsewhere
		// before Start.
		if (!started2){
			Fstart2();
		}
		// With manualStart the object drops any assigned record and starts at once with a fresh
		// one, instead of waiting in Update for its root item.
		if (manualStart){
			item = null;
			Fstart();
		}
	}
	/// <summary>
	/// Each component field is filled only while still null, so references set in the inspector are
	/// kept. Part slots are numbered by list index, and RefreshItem copies these ids into the
	/// record.
	/// </summary>
	public void Fstart2(){
		if (P == null && GetComponent<pickupable>() != null){
			P = GetComponent<pickupable>();
		}
		if (tank == null && GetComponent<tankscript>() != null){
			tank = GetComponent<tankscript>();
		}
		if (ammo == null && GetComponent<ammoscript>() != null){
			ammo = GetComponent<ammoscript>();
		}
		if (weapon == null && GetComponent<weaponscript>() != null){
			weapon = GetComponent<weaponscript>();
		}
		if (usable == null && GetComponent<usablescript>() != null){
			usable = GetComponent<usablescript>();
		}
		for (int i = 0; i < partslots.Count; i++){
			partslots[i].id = i;
		}
		started2 = true;
	}
	/// <summary>
	/// A null item gets a new record appended to the manager's save list under itemsLock; an
	/// existing record is reused. RefreshItem at the end fills the record and sets started.
	/// </summary>
	public void Fstart(){
		if (!started2){
			Fstart2();
		}
		if (item == null){
			item = new itemclass();
			lock (saveloadmanagerscript.S.itemsLock){
				saveloadmanagerscript.S.save.items.Add(item);
			}
		}
		item.spawned = true;
		RefreshItem();
		return;
	}
	void Update () {
		// Once created, the bug marker floats one unit above the item and faces the player.
		if (bugT != null){
			bugT.position = transform.position + Vector3.up;
			bugT.forward = mainscript.M.player.transform.position - bugT.position;
		}
		dist = Vector3.Distance(mainscript.M.player.transform.position, transform.position);
		// While loading, the item is either pinned to its stored spot relative to nG with physics
		// frozen, or made kinematic beyond 70% of the draw distance unless picked up. For example,
		// a draw distance of 1000 freezes it beyond 700.
		if (mainscript.M.load){
			if (!mainscript.M.nG.firstTerrain && !mainscript.M.noRandom){
				if (RB != null){
					RB.isKinematic = true;
				}
				transform.position = mainscript.M.nG.transform.TransformPoint(startPos);
			}
			else if (RB != null){
				if (P == null || (P != null && !P.pickedUp)){
					RB.isKinematic = dist > mainscript.M.Settings.FDrawDistance * 0.7f;
				}
			}
		}
		// A child item destroys the object holding the first tosaveitemscript under its root
		// rather than only itself.
		if (started){
			if (dist > mainscript.M.Settings.FDrawDistance){
				if (transform.parent != null){
					Destroy(transform.root.GetComponentInChildren<tosaveitemscript>().gameObject);
				}
				else{
					Destroy(gameObject);
				}
			}
		}
		else{
			// Finds the root item, going through the assignConnectedBodyAfterPause target when the
			// root has one. This item starts, with a fresh record, only after that root item has
			// started.
			try {
				tosaveitemscript rootItem = null;
				if (transform.root.GetComponent<assignConnectedBodyAfterPause>() == null){
					rootItem = transform.root.GetComponentInChildren<tosaveitemscript>();
				}
				else{
					rootItem = transform.root.GetComponent<assignConnectedBodyAfterPause>().T.GetComponentInChildren<tosaveitemscript>();
				}
				if (rootItem != null && rootItem.started){
					item = null;
					Fstart();
				}
			}
			catch{
				// An exception in the lookup shows a bug marker with a message.
				if (bugT == null){
					bugT = Instantiate(mainscript.M.bugR).transform;
					bugT.GetComponentInChildren<Text>().text = "report to devs, error 1";
				}
				else{
					bugT.GetComponentInChildren<Text>().text = "report to devs, error 2";
				}
			}
			// Checked every frame until started: an item still unstarted more than 5 seconds after
			// Start also gets a marker.
			if (Time.time - startTime > 5){
				if (bugT == null){
					bugT = Instantiate(mainscript.M.bugR).transform;
					bugT.GetComponentInChildren<Text>().text = "report to devs error 3";
				}
				else{
					bugT.GetComponentInChildren<Text>().text = "report to devs, error 4";
				}
			}
		}
	}
	void OnDestroy () {
		if (saveloadmanagerscript.S.spawneditems.Contains(this)){
			saveloadmanagerscript.S.spawneditems.Remove(this);
		}
		// The flag is set on every tosaveitemscript in this hierarchy, this one included, and this
		// record is queued in toDeleteItems under itemsLock. Otherwise the record is refreshed
		// once more and kept, marked unspawned.
		if (removeFromMemory){
			foreach (tosaveitemscript maradek in GetComponentsInChildren<tosaveitemscript>()){
				maradek.removeFromMemory = true;
			}
			lock (saveloadmanagerscript.S.itemsLock){
				saveloadmanagerscript.S.toDeleteItems.Add(item);
			}
		}
		else{
			RefreshItem();
			item.spawned = false;
		}
	}
	/// <summary>
	/// Each component kind follows one pattern: create its save entry if missing and link it back
	/// through i, then copy live values only when started. On the first call from Fstart, started
	/// is false, so the structure is set up without overwriting values already in the record. The
	/// entry is nulled when the object lacks that component.
	/// </summary>
	public void RefreshItem(){
		refreshedself = true;
		item.Id = id;
		// Positions go into nG's local space, the same space Update uses to restore them.
		if (item.t == null){
			if (mainscript.M.nG != null){
				item.t = new customtransform(mainscript.M.nG.transform.InverseTransformPoint(transform.position), transform.eulerAngles, transform.localScale);
			}
		}
		else{
			if (mainscript.M.nG != null){
				item.t.SetPos(mainscript.M.nG.transform.InverseTransformPoint(transform.position));
			}
			item.t.SetRot(transform.eulerAngles);
			item.t.SetScale(transform.localScale);
		}
		item.t.i = item;
		transform.root.GetComponentsInChildren<tosaveitemscript>();
		if (item.c == null){
			item.c = new scriptholder();
		}
		if (partslots.Count > 0){
			if (item.c.partslots == null){
				item.c.partslots = new List<partslotscript.saveclass>();
			}
			// Entries are appended until the record has as many as the object; for example, 3
			// slots and 1 saved entry add 2 on this pass.
			for (int i = 0; i < partslots.Count; i++){
				if (item.c.partslots.Count < partslots.Count){
					item.c.partslots.Add(new partslotscript.saveclass());
				}
				item.c.partslots[i].id = partslots[i].id;
				item.c.partslots[i].i = item;
				if (partslots[i].part != null){
					// The slot points at the inserted part's own part entry, so both share one
					// object in the save. This relies on that part's record already having c.part.
					item.c.partslots[i].part = partslots[i].part.tosaveitem.item.c.part;
				}
			}
		}
		else{
			item.c.partslots = null;
		}
		if (part != null){
			if (item.c.part == null){
				item.c.part = new partscript.saveclass();
				item.c.part.i = item;
			}
		}
		else{
			item.c.part = null;
		}
		if (tank != null){
			if (item.c.tank == null){
				item.c.tank = new tankscript.saveclass();
				item.c.tank.i = item;
			}
			// Fluid amounts and capacity are read from tank.F.
			if (started){
				item.c.tank.h2o = tank.F.h2o;
				item.c.tank.alcohol = tank.F.alcohol;
				item.c.tank.fuel = tank.F.fuel;
				item.c.tank.oil = tank.F.oil;
				item.c.tank.blood = tank.F.blood;
				item.c.tank.C = tank.F.C;
				item.c.tank.maxC = tank.F.maxC;
			}
		}
		else{
			item.c.tank = null;
		}
		if (ammo != null){
			if (item.c.ammo == null){
				item.c.ammo = new ammoscript.saveclass();
				item.c.ammo.i = item;
			}
			if (started){
				item.c.ammo.ammo = ammo.ammo;
				item.c.ammo.tipus = ammo.tipus;
			}
		}
		else{
			item.c.ammo = null;
		}
		if (weapon != null){
			if (item.c.weapon == null){
				item.c.weapon = new weaponscript.saveclass();
				item.c.weapon.i = item;
			}
			if (started){
				item.c.weapon.ammo = weapon.ammo;
				item.c.weapon.bbr = weapon.bbr;
				item.c.weapon.FRValue = weapon.FRValue;
			}
		}
		else{
			item.c.weapon = null;
		}
		if (usable != null){
			if (item.c.usable == null){
				item.c.usable = new usablescript.saveclass();
				item.c.usable.i = item;
			}
			if (started){
				item.c.usable.slideValue = usable.slideValue;
				item.c.usable.xRot = usable.xRot;
				item.c.usable.yRot = usable.yRot;
			}
		}
		else{
			item.c.usable = null;
		}
		if (tankcaps.Count > 0){
			if (item.c.tankcaps == null){
				item.c.tankcaps = new List<tankcapscript.saveclass>();
			}
			for (int i = 0; i < tankcaps.Count; i++){
				if (item.c.tankcaps.Count < tankcaps.Count){
					item.c.tankcaps.Add(new tankcapscript.saveclass());
				}
				item.c.tankcaps[i].i = item;
				if (started){
					item.c.tankcaps[i].valve = tankcaps[i].valve;
				}
			}
		}
		else{
			item.c.tankcaps = null;
		}
		if (partcscripts.Count > 0){
			if (item.c.partcscripts == null){
				item.c.partcscripts = new List<partconditionscript.saveclass>();
			}
			for (int i = 0; i < partcscripts.Count; i++){
				if (item.c.partcscripts.Count < partcscripts.Count){
					item.c.partcscripts.Add(new partconditionscript.saveclass());
				}
				item.c.partcscripts[i].i = item;
				if (started){
					item.c.partcscripts[i].state = partcscripts[i].state;
					item.c.partcscripts[i].state2 = partcscripts[i].state2;
					item.c.partcscripts[i].state3 = partcscripts[i].state3;
					item.c.partcscripts[i].tipus = partcscripts[i].tipus;
					item.c.partcscripts[i].UseMatList = partcscripts[i].UseMatList;
					item.c.partcscripts[i].UseMesList = partcscripts[i].UseMesList;
					item.c.partcscripts[i].UseGoList = partcscripts[i].UseGoList;
					item.c.partcscripts[i].DontUseWorn = partcscripts[i].DontUseWorn;
					// Colour is saved as three floats r, g, b; alpha is not kept.
					item.c.partcscripts[i].color = new float[3];
					item.c.partcscripts[i].color[0] = partcscripts[i].color.r;
					item.c.partcscripts[i].color[1] = partcscripts[i].color.g;
					item.c.partcscripts[i].color[2] = partcscripts[i].color.b;
				}
			}
		}
		else{
			item.c.partcscripts = null;
		}
		if (attachtargets.Count > 0){
			if (item.c.attachtargets == null){
				item.c.attachtargets = new List<attachTargetscript.saveclass>();
			}
			for (int i = 0; i < attachtargets.Count; i++){
				if (item.c.attachtargets.Count < attachtargets.Count){
					item.c.attachtargets.Add(new attachTargetscript.saveclass());
				}
				item.c.attachtargets[i].i = item;
			}
		}
		else{
			item.c.attachtargets = null;
		}
		if (attachs.Count > 0){
			if (item.c.attachs == null){
				item.c.attachs = new List<attachablescript.saveclass>();
			}
			for (int i = 0; i < attachs.Count; i++){
				if (item.c.attachs.Count < attachs.Count){
					item.c.attachs.Add(new attachablescript.saveclass());
				}
				item.c.attachs[i].i = item;
				if (started){
					// The target is saved as the matching entry in the target item's
					// c.attachtargets, found by the target's index in that item's attachtargets
					// list. That item's record must already hold an entry at that index.
					if (attachs[i].target != null){
						item.c.attachs[i].target = attachs[i].target.tosaveitem.item.c.attachtargets[attachs[i].target.tosaveitem.attachtargets.IndexOf(attachs[i].target)];
					}
					else{
						item.c.attachs[i].target = null;
					}
				}
			}
		}
		else if (started){
			// Unlike the other kinds, attachs is nulled only once started, so the first refresh
			// keeps an existing list.
			item.c.attachs = null;
		}
		if (meters.Count > 0){
			if (item.c.meters == null){
				item.c.meters = new List<meterscript.saveclass>();
			}
			for (int i = 0; i < meters.Count; i++){
				if (item.c.meters.Count < meters.Count){
					item.c.meters.Add(new meterscript.saveclass());
				}
				item.c.meters[i].i = item;
				if (started){
					// Values are overwritten by index and appended when the saved list is shorter;
					// saved values beyond the current count remain.
					for (int j = 0; j < meters[i].mutatok.Count; j++){
						if (item.c.meters[i].mutatoValues.Count <= j){
							item.c.meters[i].mutatoValues.Add(meters[i].mutatok[j].value);
						}
						else{
							item.c.meters[i].mutatoValues[j] = meters[i].mutatok[j].value;
						}
					}
					for (int j = 0; j < meters[i].szamlapok.Count; j++){
						if (item.c.meters[i].szamlapValues.Count <= j){
							item.c.meters[i].szamlapValues.Add(meters[i].szamlapok[j].value);
						}
						else{
							item.c.meters[i].szamlapValues[j] = meters[i].szamlapok[j].value;
						}
					}
				}
			}
		}
		else{
			item.c.meters = null;
		}
		if (started && P != null){
			item.inInventory = P.inIninventory;
		}
		refreshedself = false;
		// Update checks started. After the first refresh, the item unloads at draw distance and
		// later refreshes copy live values.
		started = true;
	}
}
