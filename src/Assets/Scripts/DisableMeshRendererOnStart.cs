/*
 * At Start, hides this object's MeshRenderer if there is one, and otherwise does nothing.
 */
using UnityEngine;

public class DisableMeshRendererOnStart : MonoBehaviour
{
    private void Start()
    {
        MeshRenderer mr = GetComponent<MeshRenderer>();

        if (mr)
        {
            mr.enabled = false;
        }
    }
}
