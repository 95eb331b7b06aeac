/*
 * Adds itself to the shared help-text list while it exists. When its own Text is null or empty, it
 * uses the selected car's help instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class helptextscript : MonoBehaviour {

	public string[] Text;

	void Start(){
		mainscript.M.helpTexts.Add(this);
		if(Text==null || Text.Length<1){
			Text = mainscript.M.selectedCarHelp;
		}
	}
	void OnDestroy(){
		if(mainscript.M.helpTexts.Contains(this)){
			mainscript.M.helpTexts.Remove(this);
		}
	}
	
}
