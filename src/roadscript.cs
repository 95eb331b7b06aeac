/*
 * Only holds Inspector-set references to transforms and a prefab, with no behaviour.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class roadscript : MonoBehaviour
{
    public Transform TNR;
    public List<Transform> helperObjs;
    public Transform OldPetrolStationPos;
    public GameObject S_PhoneBooth;
}
