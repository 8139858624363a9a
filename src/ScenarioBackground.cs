/*
 * Keeps the bard and kid characters active every frame, and when a single touch ends it casts a
 * ray from the background camera against the Player layer and plays a click animation on the
 * UnitCinematic it hits.
 */
using UnityEngine;

public class ScenarioBackground : MonoBehaviour
{
    public Camera backgroundCamera;
    public GameObject bard;
    public GameObject kidGirl;

    void LateUpdate()
    {
        if (false == bard.activeSelf)
            bard.SetActive(true);

        if (false == kidGirl.activeSelf)
            kidGirl.SetActive(true);

        if(Input.touchCount == 1)
        {
            if(Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                OnTouch();
            }
        }
    }

    void OnTouch()
    {
        Ray ray = backgroundCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit = new RaycastHit();

        // Bit shift turns the layer index into a mask so the ray only hits Player-layer colliders.
        int layerMask = 1 << LayerMask.NameToLayer("Player");

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
        {
            UnitCinematic unitCinematic = hit.collider.gameObject.GetComponent<UnitCinematic>();
            if (unitCinematic == null)
                return;
            unitCinematic.PlayAnimation("idle_click", 0, "sc_stand");
        }
    }
}
