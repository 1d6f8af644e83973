/*
 * Asset that holds three tutorial prefabs and a watched flag for each; CreateAssetMenu adds it to
 * the editor's Create menu.
 */
using UnityEngine;


[CreateAssetMenu]
public class TutorialManager : ScriptableObject
{
    public GameObject BuyFlakyTutorial;
    public bool BuyFlakyTutorialWatched;

    public GameObject WatchAdsTutorial;
    public bool WatchAdsTutorialWatched;
    
    public GameObject EnvironmentTutorial;
    public bool EnvironmentTutorialWatched;
}
