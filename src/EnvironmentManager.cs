/*
 * Switches the scene's visual theme between EnvironmentKit entries. GetSceneStuff must run before
 * a kit is chosen, because applying a kit uses the cached camera controller. Applying a kit stores
 * it in the static currentEnvironment, records its index on GameManager, swaps the camera
 * background, replaces the weather particles and refreshes the environment screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnvironmentManager : MonoBehaviour
{
    public static EnvironmentKit currentEnvironment;
    public EnvironmentKit[] kits;

    private CameraControl cameraControl;
    private BlockManager blockManager;
    private GameObject weatherParticles;


    void Start()
    {
        
    }

    public void GetSceneStuff()
    {
        cameraControl = Camera.main.GetComponent<CameraControl>();
        blockManager = BlockManager.Instance;
    }

    public void SelectEnvironmentKit(int envId)
    {
        // Ids past the end fall back to kit 0: id 5 with three kits selects kits[0].
        if (envId < kits.Length)
        {
            SetEnvironmentKit(kits[envId]);
        }
        else
        {
            Debug.Log("Out of range of EnvKit array. Select default environment");
            SetEnvironmentKit(kits[0]);
        }
    }

    void SetEnvironmentKit(EnvironmentKit environment)
    {
        currentEnvironment = environment;
        GameManager.Instance.selectedEnvironmentId = System.Array.IndexOf(kits, environment);
        cameraControl.SetBackground(environment.background);
		SpawnParticles(environment.weatherParticles);
        GameManager.Instance.interfaceReference.RefreshEnvironmentScreen(currentEnvironment);
    }

    void SpawnParticles(GameObject particles = null)
    {
		// The previous weather object is destroyed, so switching kits replaces the effect rather
		// than stacking it.
		if (weatherParticles != null)
			Destroy(weatherParticles);

        if (particles)
        {
			// Kept under the camera so the weather follows the view, and restarted with Stop then
			// Play.
			weatherParticles = Instantiate(particles, cameraControl.gameObject.transform, true);
			weatherParticles.transform.localPosition = new Vector3(0f, 5.1f, 5f);

			weatherParticles.GetComponent<ParticleSystem>().Stop();
			weatherParticles.GetComponent<ParticleSystem>().Play();
		}
    }
}
