/*
 * Collects UINext's siblings, UINext included. A click activates UINext only when none of them is
 * already active.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class UIViewTransistion : MonoBehaviour {
	public GameObject UINext;

	List<GameObject> nextLayer;

	void Awake(){
		this.nextLayer = new List<GameObject>();
		for(int i=0; i<this.UINext.transform.parent.GetChildCount(); ++i){
			this.nextLayer.Add(this.UINext.transform.parent.GetChild(i).gameObject);
		}
	}

	void OnClick () {
		if(this.UINext){
			if(!this.nextLayer.Any((i) => i.activeSelf)){
				this.UINext.SetActive(true);
			}
		}
	}
}
