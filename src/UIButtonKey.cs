/*
 * Maps a keyboard key to press and click messages on this GameObject, and quits the application
 * when Escape is pressed.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Button Key Press")]
    public class UIButtonKey : MonoBehaviour
    {
    	public KeyCode keyCode;

    	void Update ()
    	{
            // Skipped entirely while a UI input field has focus, so typing neither triggers the
            // button nor quits.
            if (UICamera.inputHasFocus)
            {
                return;
            }

            if (Input.GetKeyDown(keyCode))
            {
    			SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            }

    		if (Input.GetKeyUp(keyCode))
    		{
    			SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
    			SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    		}

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
    }
}
