using UnityEngine;

/// <summary>Arrow under the own ship showing the throttle (length) and rudder (turn), sized to the ship.</summary>
public class VisualMoveVector : MonoBehaviour
{
    public Transform arrow;
    public float maxTurnAngle = 45f;

    public void OnSpawnShip(ShipInventoryItem ship)
    {
        transform.localScale = Vector3.one * (ship.GetBaseValueCharacteristics(CharacteristicsEnum.Size) / 100f);
    }

    public void Draw(float speed, float turn)
    {
        arrow.localRotation = Quaternion.Euler(0, turn * maxTurnAngle, 0);
        arrow.localScale = new Vector3(1, 1, speed);
    }
}
