/*
 * Phase tab of the missions screen. One static field tracks the highlighted tab across all tabs,
 * so selecting one tab clears the previous one.
 */
using UnityEngine;

public class CircuitMissionTab : MonoBehaviour
{
	#region Public Vars

    public static CircuitMissionTab selectedTab = null;

    public UITexture selectedBackground;
    public int tabIndex;

    #endregion

	#region Unity Functions
	// Use this for initialization
	void Awake ()
	{
       
        // Every tab starts unhighlighted.
        deselect();
	}
	
	#endregion

	#region Public Functions
    public void select(){
        if (selectedTab != null)
        {
            selectedTab.deselect();
        }
        selectedBackground.gameObject.SetActive(true);
        selectedTab = this;

    }
    public void deselect(){
        selectedBackground.gameObject.SetActive(false);
    }

    public void onTabClick(){
        // The reload highlights this tab by calling select.
        CircuitMissionsController.Instance.reloadMissions(tabIndex);
    }
	
	#endregion


}
