/*
 * Shows or hides this menu's Canvas and pauses or unpauses the game together through one static
 * call, and handles the Resume and Exit button messages.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UI_PauseMenu : UI_MenuBase
{
    
    /// <summary>
    /// Set in Awake; calling ActivatePauseMenu before then dereferences null.
    /// </summary>
    static UI_PauseMenu Instance;

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    public static void ActivatePauseMenu(bool activate)
    {
        Instance.GetComponent<Canvas>().enabled = activate;
        Game_Manager.SetPause(activate);
    }

    public override void UseButton(string msg)
    {
        switch (msg)
        {
            case ("Resume"):
                ActivatePauseMenu(false);
                break;
            case ("Options"):
                break;
            case ("Exit"):
                // Loads the scene at build index 0.
                SceneManager.LoadScene(0);
                break;
            default:
                break;
        }
    }
}
