/*
 * Unity component whose Start and Update hooks contain no code.
 */
using UnityEngine;

public class Catcher : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
