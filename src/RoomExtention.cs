/*
 * Unity component whose Start and Update hooks contain no statements.
 */
using UnityEngine;

public class RoomExtention : MonoBehaviour
{
    void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}
}
