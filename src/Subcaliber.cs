/*
 * Shows, on the sub-cannon slot's fire button, how many sub-cannon weapons can finish rotating,
 * but only while the aim point lies within firing range. Init finds the slot and its count label.
 * Without a sub-cannon slot, Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Linq;

public class Subcaliber : MonoBehaviour {
    public static Subcaliber Instance;

    EquipmentController equipmentController;
    
    WeaponEquipmentSlot slot;
    Text CountText;
    bool hasSubCaliber;
    
    void Awake() {
        Instance = this;
    }
    public void Init(EquipmentController ec) {
        equipmentController = ec;
        slot = ec.GetSlotByWeaponType(EquipmentTypes.SubCannons);
        hasSubCaliber = slot != null;

        if (hasSubCaliber) {
            CountText = SingletonObject<BattleManager>.Instance.shootButtons[slot.id].SubCanonCountText;
        }
    }
        
    void Update() {
        if (!equipmentController || !hasSubCaliber) { return; }

        var valid = slot.weapons.Where(w => w.IsCanBeRotationFinished()).ToList();
        if (valid.Count > 0) {
            var endPoint = CameraControl.Instance.GetAimPoint();
            var d = Vector3.Distance(endPoint, NetworkManager.Instance.LocalPlayer.transform.position);
            // Range is taken from the first valid weapon only. For example, a range of 50 with the
            // aim point 60 units away hides the count.
            var maxD = valid[0].CachedCharacteristics[CharacteristicsEnum.FiringRange];

            if (maxD >= d) {
                CountText.enabled = true;
                CountText.text = valid.Count.ToString();
                return;
            }
        }
        CountText.enabled = false;
    }
}
