/*
 * Keeps a building's light switches and doors in step with a saved record. Start links each button
 * and door back to the building, and a start house gets a fresh record stored as the save's start
 * house when mainscript.M.load is false. SpawnStuff looks a record up by id and, only when none
 * exists, creates and registers it, runs the random item spawners and may switch some lights on.
 * RefreshFromMemory then pushes the record's values into the buttons and doors by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class buildingscript : MonoBehaviour
{
    public bool startHouse;
    public float randomLight;
    public float randomLight2;
    public float minRandomSpawn;
    public float maxRandomSpawn;
    float randomSpawn;
    public List<flashlightscript> buttons;
    public List<usablescript> doors;
    public buildingclass memory;
    public List<Transform> helpPos;
    public List<randomStuffSpawnScript> randomStuff;
    public newRandomStuffSpawnScript[] newRandomStuff;

    void Start()
    {
        InitButtons();
        InitDoors();
        if (startHouse && !mainscript.M.load)
        {
            memory = new buildingclass();
            InitLists();
            saveloadmanagerscript.S.save.startHouse = memory;
        }
    }

    public void RefreshFromMemory(int pId)
    {
        FindInMemory(pId);
        RefreshFromMemory();
    }
    
    public void RefreshFromMemory()
    {
        try
        {
            // Records and components are paired by position, so the buttons and doors lists must
            // keep the order InitLists used; any exception, such as a list shorter than the
            // record, is logged and ends the rest of the refresh.
            for (int i = 0; i < memory.buttons.Count; i++)
            {
                buttons[i].SET(memory.buttons[i].value, memory.buttons[i].broken);
            }
            for (int i = 0; i < memory.doors.Count; i++)
            {
                doors[i].Refresh(memory.doors[i]);
            }
        }
        catch  {
            Debug.Log("CLOG buildingscript RefreshFromMemory Error");
        }
    }

    /// <summary>
    /// When no id matches, memory is left as it was; SpawnStuff clears it first so that null means
    /// not found.
    /// </summary>
    public void FindInMemory(int pId)
    {
        foreach (var building in saveloadmanagerscript.S.save.buildings)
        {
            if (building.id == pId)
            {
                memory = building;
                return;
            }
        }
    }

    public void SpawnStuff(int pId)
    {
        memory = null;
        FindInMemory(pId);
        if (memory == null)
        {
            memory = new buildingclass(pId);
            InitLists();
            saveloadmanagerscript.S.save.buildings.Add(memory);
            if (mainscript.M.oldspawn)
            {
                foreach (var t in randomStuff)
                {
                    t.Spawn();
                }
            }

            newRandomStuff = GetComponentsInChildren<newRandomStuffSpawnScript>(true);
            
            // With both bounds at zero each spawner keeps its own chance; otherwise one roll is
            // shared by every spawner marked buildingAffectsThis.
            if (minRandomSpawn != 0 || maxRandomSpawn != 0)
            {
                randomSpawn = Random.Range(minRandomSpawn, maxRandomSpawn);

                foreach (var newStuff in newRandomStuff)
                {
                    if (newStuff.buildingAffectsThis)
                    {
                        newStuff.chanceToSpawn = randomSpawn;
                    }
                }
            }

            foreach (var newStuff in newRandomStuff)
            {
                newStuff.Spawn(); 
            }

            // Two-stage roll: with randomLight 0.5 and randomLight2 0.3, about half of new
            // buildings get lights, and in those each button is on with chance 0.3. Because the
            // lower bound is 0.0001, a value of 0 never passes.
            if (Random.Range(0.0001f, 1f) <= randomLight)
            {
                for (int i = 0; i < memory.buttons.Count; i++)
                {
                    if (Random.Range(0.0001f, 1f) <= randomLight2)
                        memory.buttons[i].value = true;
                }
            }
        }
    }

    public void InitButtons()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].building = this;
        }
    }

    public void InitDoors()
    {
        for (int i = 0; i < doors.Count; i++)
        {
            doors[i].building = this;
        }
    }
    
    /// <summary>
    /// Builds one entry per button, holding its on state and each lamp's broken flag, and one empty
    /// record per door, in list order so RefreshFromMemory can pair them by index.
    /// </summary>
    public void InitLists()
    {
        foreach (var button in buttons)
        {
            List<bool> Lamps = new List<bool>();
            foreach (flashlightscript.Lamp Lamp in button.Lamps)
            {
                Lamps.Add(Lamp.broken);
            }
            memory.buttons.Add(new buildingclass.button(button.ON, Lamps));
        }

        foreach (var door in doors)
        {
            memory.doors.Add(new usablescript.saveclass());
        }
    }

}
