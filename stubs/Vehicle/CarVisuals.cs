// Stand-in for the vehicle plug-in's CarVisuals: the four wheel mesh locators.
using UnityEngine;

public class CarVisuals : MonoBehaviour
{
    public Transform MeshFL;
    public Transform MeshFR;
    public Transform MeshRL;
    public Transform MeshRR;
}
