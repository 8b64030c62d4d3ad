// Stand-in for NGUI's UICamera: the UI camera whose rays find the UI's colliders.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    private static readonly List<UICamera> cameras = new List<UICamera>();

    void Awake()
    {
        cameras.Add(this);
    }

    public static bool Raycast(Vector3 inPos, ref RaycastHit hit)
    {
        cameras.RemoveAll(c => !c);
        foreach (var cam in cameras)
        {
            RaycastHit found;
            if (cam.enabled && cam.gameObject.activeInHierarchy &&
                Physics.Raycast(cam.GetComponent<Camera>().ScreenPointToRay(inPos), out found, float.MaxValue))
            {
                hit = found;
                return true;
            }
        }
        return false;
    }
}
