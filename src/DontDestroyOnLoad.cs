/*
 * Unity component with an empty Awake hook, so attaching it adds no behaviour.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    void Awake()
    {
    }
}
