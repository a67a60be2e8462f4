/*
 * Wraps Application.Quit in a public instance method on a component.
 */
using UnityEngine;

public class ApplicationQuiter : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}
