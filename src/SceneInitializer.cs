/*
 * Bootstraps the app when a scene starts: if no ApplicationLogic exists, it creates one and boots
 * it with the loaded scene name when a Level is present, otherwise with null.
 */
using UnityEngine;

public class SceneInitializer : MonoBehaviour
{
    public bool instantGame;

    private ApplicationLogic logic
    {
        get
        {
            return FindObjectOfType(typeof(ApplicationLogic)) as ApplicationLogic;
        }
    }

    private Level level
    {
        get
        {
            return FindObjectOfType(typeof(Level)) as Level;
        }
    }

    private void Start()
    {
        if (this.logic == null)
        {
            ApplicationLogic comp = new UnityEngine.GameObject("Application Logic").AddComponent<ApplicationLogic>();

            if(level != null)
                comp.Boot(Application.loadedLevelName);
            else
                comp.Boot(null);
        }
        // Removes itself whether or not booting happened.
        UnityEngine.Object.Destroy(this.gameObject);
    }

}
