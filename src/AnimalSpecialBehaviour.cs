/*
 * Unity component whose four virtual hooks do nothing unless a subclass overrides them.
 */
using UnityEngine;

public class AnimalSpecialBehaviour : MonoBehaviour
{
    public virtual void OnHome()
    {

    }

    public virtual void OnIdle()
    {

    }

    public virtual void OnRun()
    {

    }

    public virtual void OnResetPosition()
    {

    }
}
