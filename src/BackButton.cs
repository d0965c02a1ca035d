/*
 * Raises the static OnPressed event when Pressed is called and a handler is subscribed.
 */
using UnityEngine;

public class BackButton : MonoBehaviour
{
    public delegate void BackButton_Callback();

    public static event BackButton_Callback OnPressed;

    public void Pressed () {

        if (OnPressed != null) {
            OnPressed ();
        }

    }
}
