/*
 * Touching the computer sets a flag that the next Update consumes by asking the in-game menus to
 * show dinosaur information for the current level. At level index 6 nothing is shown and the flag
 * stays set.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class LabComputer : MonoBehaviour
{
	InGameMenusManager menusManager;
	bool showDinoInfo = false;
	
    // Use this for initialization
    void Start () 
	{
		menusManager = FindObjectOfType(typeof(InGameMenusManager)) as InGameMenusManager;
	}

    // Update is called once per frame
    void Update()
    {
		if (showDinoInfo)
		{
			int levelIndex = GameSetupInfo.Instance.levelIndex;
			if (levelIndex != 6)
			{
				menusManager.ShowDinosaursInfo( levelIndex );
				showDinoInfo = false;
			}
		}
    }
    
    private void OnTriggerEnter(Collider other) 
    {
		if (other.GetComponent<MainCharacter>() != null)
		{
			showDinoInfo = true;
        }
    }
}
