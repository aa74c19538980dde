/*
 * Registers itself with UIPopupManager on Awake and provides its Anchor_center child as the parent
 * for shown popups.
 */
using UnityEngine;

public class UIPopupRoot : MonoBehaviour
{
    private Transform anchorRoot;
    void Awake()
    {
        UIPopupManager.Get.UIPopupRoot = this;
        this.anchorRoot = Utility.GetComponent<Transform>(transform, "Anchor_center");
    }

    public Transform GetPopupAnchorRoot()
    {
        return this.anchorRoot;
    }
}
