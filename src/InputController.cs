using UnityEngine;

/// <summary>Throttle (y) and rudder (x) from the input axes. Reset centres them until the input moves again.</summary>
public class InputController : SingletonObject<InputController>
{
    public Vector2 MoveValue { get; private set; }

    private Vector2 lastAxes;

    void Update()
    {
        var axes = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        if (axes != lastAxes)
        {
            lastAxes = axes;
            MoveValue = axes;
        }
    }

    public void Reset()
    {
        MoveValue = Vector2.zero;
    }
}
