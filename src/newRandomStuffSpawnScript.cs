using UnityEngine;

//direct random spawn of an item or into a list
public class newRandomStuffSpawnScript : MonoBehaviour
{
    public bool buildingAffectsThis; //we dont use this anymore
    public bool debugspawn; //use only if you do need debug
    public float chanceToSpawn; //chance to spawn if tis spawner runs, used in chances breaking
    public item[] items; //items to spawn

    //temp variables, dont need to change
    int ci;
    string selectedi;
    Vector3 selectedp;
    Quaternion selectedr;
    bool isitem;
    int selected;
    public bool spawned;
    public bool SPAWN;
    public void Start()
    {
        // The spawner turns itself off unless both debugspawn and cheat mode are on, so normally
        // it is driven only by outside Spawn calls.
        if (!debugspawn || !mainscript.M.cheatmode) { gameObject.SetActive(false); }
    }

    private void Update()
    {
        // SPAWN is a one-shot trigger; the debug key works only in cheat mode, either with
        // debugspawn set or within 10 units of the player.
        if (SPAWN || (((debugspawn || Vector3.Distance(transform.position, mainscript.M.player.transform.position) < 10) && (mainscript.M.cheatmode && Input.GetButtonDown("debugkey")))))
        { Spawn(); SPAWN = false; } //spawns on command
    }

    //might be now outdated, because the chance system were overhauled
    public void Spawn()
    {
        Spawn(Vector3.zero);
        return;
    }

    public void Spawn(Vector3 V)
    {
        // The roll lies in [0.001, 1], so a chanceToSpawn of 1 always passes and 0 never does.
        if (Random.Range(0.001f,1) > chanceToSpawn) { return; }
        // InitSpawn turns the chances into running totals in place, so spawned is set as soon as
        // they are built: this must not run twice.
        if (!spawned) { InitSpawn(); spawned = true; } //random chance calculating
        SelectSpawn(); //one item selecting
        SpawnItem(V);
    }

    public void InitSpawn()
    {
        ci = 0;
        for (int a = 0; a < items.Length; a++)
        {
            // A zero weight counts as 1, e.g. weights 0, 3, 2 become totals 1, 4, 6 and ci = 6.
            if (items[a].chance == 0) { ci++; } else { ci += items[a].chance; }
            items[a].chance = ci;
            items[a].cp = 0;
            for (int b = 0; b < items[a].places.Length; b++)
            {
                // Place weights get the same running-total treatment per item, and cp is their
                // sum.
                if (items[a].places[b].chance == 0) { items[a].cp++; } else { items[a].cp += items[a].places[b].chance; }
                items[a].places[b].chance = items[a].cp;
            }
        }
    }

    public void SelectSpawn()
    {
        // The upper bound is exclusive, so itemRoll runs from 1 to ci, one value per share.
        int itemRoll = Random.Range(1, ci + 1); //generating random number from the total chance for all items
        // If no item matches, selectedi stays "error" and the spawn ends in the parse catch below.
        selectedi = "error";
        selectedp = Vector3.zero;
        selectedr = transform.rotation;

        for (int a = 0; a < items.Length; a++) //iterating thru items
        {            
            if (debugspawn)
            { Debug.Log("r1:" + itemRoll + " i: " + a + " chance: " + items[a].chance); }
            if (itemRoll <= items[a].chance) //if we found the proper chance region(comparing with random number)
            {
                selected = a;
                selectedi = items[a].prefab;
                isitem = items[a].isitem;
                // If no place matches, selectedp stays at the spawner's origin and selectedr at
                // its rotation.
                int placeRoll = Random.Range(1, items[a].cp + 1); //generating a random number from the total chance from all places
                for (int b = 0; b < items[a].places.Length; b++) //iterating thru places
                {
                    if (debugspawn)
                    { Debug.Log("r2:" + placeRoll + " i2: " + b + " chance: " + items[a].places[b].chance); }

                    if (placeRoll <= items[a].places[b].chance) //if we found the proper chance region(comparing with random number)
                    {
                        selectedp = transform.InverseTransformPoint(items[a].places[b].T.position);
                        selectedr = items[a].places[b].T.rotation;
                        break;
                    }
                }
                break;
            }
        }
    }

    public void SpawnItem(Vector3 V)
    {
        GameObject G = null;
        try
        {
            // An attached GameObject wins over the prefab name; otherwise isitem picks an item
            // enum name, and not isitem picks a category enum name.
            if (isitem || items[selected].G != null)
            {
                if (items[selected].G == null)
                { G = itemdatabase.d.items[(int)(itemdatabase.i)System.Enum.Parse(typeof(itemdatabase.i), selectedi)]; } else { G = items[selected].G; }
            } else
            {
                itemdatabase.k k = (itemdatabase.k)System.Enum.Parse(typeof(itemdatabase.k), selectedi);
                G = itemdatabase.d.items[selectId((int)k)];
            }
        }
        catch { Debug.Log(name + ": prefab hiba: " + selectedi + selectedi, gameObject); return; }         

        // V is added in world space after the local place offset has been turned back into a world
        // point.
        GameObject Gt = Instantiate(G, transform.TransformPoint(selectedp) + V, selectedr);

        if (items[selected].randomRot)
        {
            Gt.transform.Rotate(0, Random.Range(0, 360f), 0);
        }

        // Spawning a nested spawner prefab recurses into its own Spawn, and all the randomisation
        // below is skipped for that object.
        if (Gt.GetComponent<newRandomStuffSpawnScript>() != null && Gt.GetComponent<newRandomStuffSpawnScript>().enabled)
        {
            Gt.GetComponent<newRandomStuffSpawnScript>().Spawn();
        }
        else
        {
            if (Gt.GetComponent<childunparent>() != null && Gt.GetComponent<childunparent>().g != null)
            {
                // Later steps work on the unparented child object instead of the wrapper.
                Gt = Gt.GetComponent<childunparent>().g;
            }

            if (!items[selected].disableRandom)
            {
                if (Gt.GetComponent<ammoscript>() != null)
                {
                    // With iNotWorn the int range ir1..ir2 sets ammo; otherwise the float range is
                    // cut to ints. In both cases int Random.Range leaves out the upper end.
                    if (items[selected].iNotWorn) { Gt.GetComponent<ammoscript>().ammo = Random.Range(items[selected].ir1, items[selected].ir2); }
                    else
                    {
                        Gt.GetComponent<ammoscript>().ammo = Random.Range((int)items[selected].fr1, (int)items[selected].fr2);
                    }
                }
                if (Gt.GetComponent<partconditionscript>())
                {
                    partconditionscript p = Gt.GetComponent<partconditionscript>();
                    p.randomStart = true;
                    if (!items[selected].iNotWorn)
                    {
                        // When both ints are zero, the part condition is kept as is, falling back
                        // to 0..4 only if it has no range of its own.
                        if (items[selected].ir1 == 0 && items[selected].ir2 == 0)
                        {
                            if (p.randomMin == 0 && p.randomMax == 0) { p.randomMin = 0; p.randomMax = 4; }
                        } else
                        {
                            p.randomMin = items[selected].ir1;
                            p.randomMax = items[selected].ir2;
                        }
                    }
                }
                if (Gt.GetComponent<tankscript>())
                {
                    tankscript t = Gt.GetComponent<tankscript>();
                    if (items[selected].fluids.Length != 0)
                    {
                        mainscript.fluid f = items[selected].fluids[Random.Range(0, items[selected].fluids.Length)];
                        if (items[selected].randomFRatio)
                        {
                            // Each fluid share is scaled on its own, so the ratios between fluids
                            // change as well.
                            t.F.h2o = f.h2o * Random.Range(0, 1f);
                            t.F.fuel = f.fuel * Random.Range(0, 1f);
                            t.F.oil = f.oil * Random.Range(0, 1f);
                            t.F.alcohol = f.alcohol * Random.Range(0, 1f);
                            t.F.blood = f.blood * Random.Range(0, 1f);
                        }
                        else
                        {
                            t.F.h2o = f.h2o;
                            t.F.fuel = f.fuel;
                            t.F.oil = f.oil;
                            t.F.alcohol = f.alcohol;
                            t.F.blood = f.blood;
                        }
                    }
                    else
                    {
                        // With no fluid presets, every share is drawn from 0..1 directly.
                        t.F.h2o = Random.Range(0, 1f);
                        t.F.fuel = Random.Range(0, 1f);
                        t.F.oil = Random.Range(0, 1f);
                        t.F.alcohol = Random.Range(0, 1f);
                        t.F.blood = Random.Range(0, 1f);
                    }
                    // The fill amount comes from the float range fr1..fr2, whichever fluid branch
                    // ran.
                    t.F.C = Random.Range(items[selected].fr1, items[selected].fr2);
                    t.Upd();
                }
            }

            try
            {
                mainscript.makeRHD(Gt);
            }
            catch { Debug.Log("error rhd"); }

            if (Gt.GetComponent<tosaveitemscript>() != null)
            {
                // Clearing item before Fstart makes the save component initialise the object as
                // freshly spawned.
                Gt.GetComponent<tosaveitemscript>().item = null;
                Gt.GetComponent<tosaveitemscript>().Fstart();
            }
            else if (Gt.GetComponent<childunparent>() != null && Gt.GetComponent<childunparent>().g != null)
            {
                Gt.GetComponent<childunparent>().g.GetComponent<tosaveitemscript>().item = null;
                Gt.GetComponent<childunparent>().g.GetComponent<tosaveitemscript>().Fstart();
            }
        }
        spawned = true;
    }

    /// <summary>
    /// Picks an item id from a category with weighted odds over its direct items and its
    /// subcategories together, going down through subcategories recursively.
    /// </summary>
    public int selectId(int categoryId) //this one used chances break the categories, so we can randomly generate
    {
        int itemTotal = 0;
        int[] chances = null;
        if (itemdatabase.d.categories[categoryId].items != null)
        {
            if (itemdatabase.d.categories[categoryId].itemchances == null)
            {                
                // With no weight table, every item gets weight 1.
                chances = new int[itemdatabase.d.categories[categoryId].items.Length]; //fixing troubles if theres not chances
                for (int i = 0; i < chances.Length; i++)
                {
                    chances[i] = 1;
                }
            }
            else
            {
                // The weights are copied so the running totals do not overwrite the shared
                // database.
                chances = (int[])itemdatabase.d.categories[categoryId].itemchances.Clone();
            }
            for (int i = 0; i < itemdatabase.d.categories[categoryId].items.Length; i++)
            {
                itemTotal += chances[i];
                chances[i] = itemTotal;
            }
        }
        int categoryTotal = 0;
        int[] categoryChances = null;
        if (itemdatabase.d.categories[categoryId].categories != null)
        {
            if (itemdatabase.d.categories[categoryId].categorychances == null)
            {
                categoryChances = new int[itemdatabase.d.categories[categoryId].categories.Length];
                for (int i = 0; i < categoryChances.Length; i++)
                {
                    categoryChances[i] = 1;
                }
            }
            else
            {
                categoryChances = (int[])itemdatabase.d.categories[categoryId].categorychances.Clone();
            }
            for (int i = 0; i < itemdatabase.d.categories[categoryId].categories.Length; i++)
            {
                categoryTotal += categoryChances[i];
                categoryChances[i] = categoryTotal;
            }
        }

        // roll runs from 1 to itemTotal+categoryTotal; values up to itemTotal pick an item, higher
        // values pick a subcategory.
        int roll = Random.Range(1, itemTotal + categoryTotal + 1); //generating another random number from the total chance

        if (roll <= itemTotal)
        {
            if (itemdatabase.d.categories[categoryId].dependOnCar)
            {
                // Half the time currentCar is used as an index into the list, but only when it is
                // inside the array.
                if (Random.Range(0, 2) == 0 && mainscript.M.currentCar < itemdatabase.d.categories[categoryId].items.Length)
                //50% chance to spawn depending car, if theres no depending car then continues with random generation
                {
                    return itemdatabase.d.categories[categoryId].items[mainscript.M.currentCar];
                }
                else
                {
                    //making sure this wont be the same car as the player spawned with
                    int ran2;
                    int count = 0;
                    do
                    {
                        ran2 = Random.Range(0, itemdatabase.d.categories[categoryId].items.Length);
                        count++;
                    } while (ran2 == mainscript.M.currentCar && count < 10);

                    return itemdatabase.d.categories[categoryId].items[ran2];
                }
            }
            //normal random generating
            for (int i = 0; i < chances.Length; i++)
            {
                if (roll <= chances[i])
                {
                    return itemdatabase.d.categories[categoryId].items[i];
                }
            }
        } else
        {
            if (itemdatabase.d.categories[categoryId].dependOnCar)
            {
                if (Random.Range(0, 2) == 0 && mainscript.M.currentCar < itemdatabase.d.categories[categoryId].categories.Length)
                {
                    return selectId(itemdatabase.d.categories[categoryId].categories[mainscript.M.currentCar]);
                }
                else
                {
                    int ran2;
                    int count = 0;
                    do
                    {
                        ran2 = Random.Range(0, itemdatabase.d.categories[categoryId].categories.Length);
                        count++;
                    } while (ran2 == mainscript.M.currentCar && count < 10);

                    return selectId(itemdatabase.d.categories[categoryId].categories[ran2]);
                }
            }

            for (int i = 0; i < categoryChances.Length; i++)
            {
                if (roll - itemTotal <= categoryChances[i])
                {
                    return selectId(itemdatabase.d.categories[categoryId].categories[i]);
                }
            }
        }

        // Reached only when both lists are empty or null.
        return 0;
    }

    [System.Serializable]
    public class item
    {
        public int cp; //chance for item from all places
        public bool isitem; //is it an item or categoryId
        public string prefab; //name of the prefab, used if isitem selected or when we dont have the gameobject
        public GameObject G; //instead of string prefab, we can attach the whole gameobject thats going to spawn
        public int chance; //chance of the item
        public place[] places; //concrete places where we need to spawn the item if its chosen
        public bool disableRandom; //no random modifications to spawned items (no random ammo or part condition)
        public bool randomRot; //randomize rotation around up axis
        public bool iNotWorn; //if unchecked select uses int for random part conditions
        /// <summary>
        /// ir1..ir2 is the part condition or ammo range, used as ints.
        /// </summary>
        public int ir1;
        public int ir2;
        public float fr1; //fluid ratio if item has fluid container or ammo range
        public float fr2;
        public bool randomFRatio;
        public mainscript.fluid[] fluids; //set if item has fluid container
    }

    [System.Serializable]
    public class place
    {
        /// <summary>
        /// A zero chance counts as 1 when the running totals are built.
        /// </summary>
        public int chance; //chance of this precise place
        public Transform T;
    }
}
