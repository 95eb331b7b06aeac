/*
 * Gives a part a wear look chosen by integer states: state picks a worn material (0 to 4) or a
 * MatList entry, state2 picks a mesh from MesList, and state3 picks which GoList object is shown.
 * FStart loads the default worn materials and colour palette from the first
 * mainscript.M.conditionmaterials entry whose tipus matches. Refresh then applies the states to
 * every renderer. The random and paint methods set states and colour and pass them down to childs.
 * Children marked isChild ignore those calls and instead copy their parent's states at the end of
 * the parent's Refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class partconditionscript : MonoBehaviour {
	[System.Serializable]
	public class saveclass:saveloadmanagerscript.saveclass{
		public int state;
		public int state2;
		public int state3;
		public float[] color;
		public string tipus;
		public bool UseMatList;
		public bool UseMesList;
		public bool UseGoList;
		public bool DontUseWorn;
	}
	public bool forceColor;

	public bool loaded;
	public bool isChild;
	public bool isChildnewColor;

	public string tipus;
	public int layer;

	public bool disableColor;



	public Material defNew;
	public Material defUsed;
	public Material defMiddle;
	public Material defOld;
	public Material defRusty;
	public List<Color> colors;

	public Color color;

	public Material mNew;
	public Material mUsed;
	public Material mMiddle;
	public Material mOld;
	public Material mRusty;

	public int state;
	public int state2;
	public int state3;

	public List<Renderer> renderers;
	public bool refresh=false;

	public List<partconditionscript> childs;



	public bool started;

	void Start(){
		// started is set by FStart, so a part that another call has already started keeps its
		// states and skips the random roll here.
		if (!started) {
			FStart ();
			if (randomStart) {
				state2 = Random.Range (0, MesList.Count);
				state3 = Random.Range (0, GoList.Count);
				RandomColor ();
				StartRandom2 (color, randomMin, randomMax);
			}
		}
			Refresh ();
	}
	public void FStart(){
		started = true;
		foreach (mainscript.conditionmaterial C in mainscript.M.conditionmaterials) {
			if (C.tipus == tipus) {
				defNew = C.New;
				defUsed = C.Used;
				defMiddle = C.Middle;
				defOld = C.Old;
				defRusty = C.Rusty;
				colors = C.colors;
				break;
			}
		}
		Refresh ();
	}

	public bool randomStart;
	public int randomMin;
	public int randomMax;

	public bool enableOverrideMin;
	public int overRideMin;

	public bool enableOverrideMax;
	public int overRideMax;


	/// <summary>
	/// Rolls its own colour and state, honouring the override limits. It then hands that colour and
	/// the unoverridden limits to unloaded children, whose own overrides apply inside their
	/// StartRandom2.
	/// </summary>
	public void StartRandom3(){
		if (isChild) {
			return;
		}
		RandomColor ();
		RandomState (enableOverrideMin?overRideMin:randomMin,enableOverrideMax?overRideMax:randomMax);
		Refresh ();
		foreach (partconditionscript P in childs) {
			if (!P.loaded) {
				P.StartRandom2 (color, randomMin, randomMax);
			}
		}
	}
	public void StartRandom2(Color c, int min, int max){
		if (isChild) {
			return;
		}
		color = c;
		RandomState (enableOverrideMin?overRideMin:min,enableOverrideMax?overRideMax:max);
		Refresh ();
		foreach (partconditionscript P in childs) {
			if (!P.loaded) {
				P.StartRandom2 (c, min, max);
			}
		}
	}

	public bool DontUseWorn;
	public bool UseMatList;
	public bool UseMesList;
	public bool UseGoList;
	public List<Material> MatList;
	public List<Mesh> MesList;
	public List<GameObject> GoList;






	/// <summary>
	/// Children do not roll here: each unloaded child is painted with this part's state and colour.
	/// </summary>
	public void StartRandom(int min, int max){
		if (isChild) {
			return;
		}
		RandomStuff (min,max);
		Refresh ();
		foreach (partconditionscript P in childs) {
			if (!P.loaded) {
				P.StartPaint (state, color);
			}
		}
	}

	/// <summary>
	/// Unlike StartRandom, every unloaded child rolls its own state and colour.
	/// </summary>
	public void StartFullRandom(int min, int max){
		if (isChild) {
			return;
		}
		RandomStuff (min, max);
		Refresh ();
		foreach (partconditionscript P in childs) {
			if (!P.loaded) {
				P.StartFullRandom (min, max);
			}
		}
	}

	public void StartPaint(int p, Color c){
		Refresh(p,c);
		foreach (partconditionscript P in childs) {
			// isChild entries are skipped because they receive the state through this part's
			// Refresh instead.
			if (!P.isChild && !P.loaded) {
				P.StartPaint (p, c);
			}
		}
	}

	public void RandomStuff(int min, int max){
		RandomState (min,max);
		RandomColor ();
	}

	public void RandomState(int min,int max){
		// The integer overload of Random.Range excludes its upper bound, hence max+1: min 1 and
		// max 3 give 1, 2 or 3.
		state = Random.Range (min,max+1);
	}

	public void RandomColor(){
		if (!started) {
			FStart ();
		}
		// The index is rolled before the count check, and with an empty palette the colour stays
		// as it was.
		int index = Random.Range (0, colors.Count);
		if (colors.Count > 0) {
			color = colors [index];
		}
	}

	void Update(){
		// Setting refresh defers one Refresh to the next Update.
		if (refresh) {
			refresh = false;
			Refresh ();
		}
	}

	public void Refresh (int p, Color c){
		state = p;
		color = c;
		Refresh (p);
	}
	public void Refresh(int p){
		state = p;
		Refresh ();
	}
	public void Refresh(){
		
		if (!started) {
			FStart ();
		}
		Material newMat = null;
		Mesh newMesh = null;
		GameObject newGo = null;

		if (UseGoList && GoList.Count>0) {
			newGo = GoList [state3];
		}


		if (UseMesList && MesList.Count>0) {
			newMesh = MesList [state2];
		}

		if (UseMatList) {
			newMat = MatList [state];
		}




		// The worn switch runs after the lists, so unless DontUseWorn is set it replaces any
		// MatList material; a state outside 0 to 4 leaves newMat unchanged.
		if (!DontUseWorn) {
			switch (state) {
			case 0:
				// Each worn material is copied from its default once and then reused, so tinting
				// it leaves the shared default untouched.
				if (mNew == null) {
					mNew = new Material (defNew);
				}
				newMat = mNew;
				if (!disableColor) {
					newMat.color = color;
				}

				break;
			case 1:
				if (mUsed == null) {
					mUsed = new Material (defUsed);
				}
				newMat = mUsed;
				if (!disableColor) {
					newMat.color = color;
				}

				break;
			case 2:
				if (mMiddle == null) {
					mMiddle = new Material (defMiddle);
				}
				newMat = mMiddle;
				if (!disableColor) {
					newMat.color = color;
				}

				break;
			case 3:
				if (mOld == null) {
					mOld = new Material (defOld);
				}
				newMat = mOld;
				if (!disableColor) {
					// The old and rusty levels take the rusty default's colour unless forceColor
					// keeps the part colour.
					newMat.color = forceColor ? color : defRusty.color;
				}

				break;
			case 4:
				if (mRusty == null) {
					mRusty = new Material (defRusty);
				}
				newMat = mRusty;
				if (!disableColor) {
					newMat.color = forceColor ? color : defRusty.color;
				}
				break;
			}
		}

		foreach (Renderer R in renderers) {
			if (newMat != null) {

				// Resetting to a single slot first leaves the renderer with only the chosen
				// material.
				R.materials = new Material[1];
				if (!disableColor && isChildnewColor) {
					newMat.color = color;
				}
				R.material = newMat;


			} else {
				R.material.color = colors [state];
			}
			if (newMesh != null) {
				
				R.GetComponent<MeshFilter> ().mesh = newMesh;
			}
		}



		// Only the GoList entry picked by state3 stays active, and all the others are hidden.
		if (newGo != null) {
			foreach (GameObject G in GoList) {
				G.SetActive (newGo == G);
			}
		}
			

		foreach (partconditionscript PP in childs) {
			// isChild parts mirror all three states and refresh with them; those with
			// isChildnewColor roll a fresh colour first.
			if (PP.isChild && !PP.loaded) {
				PP.state = state;
				PP.state2 = state2;
				PP.state3 = state3;
				if (PP.isChildnewColor) {
					PP.RandomColor ();
				}
				PP.Refresh ();
			}
		}
	}
}
