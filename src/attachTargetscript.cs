/*
 * Marks a point that attachables can connect to and decides by type tags which of them may attach.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions.Comparers;

public class attachTargetscript : MonoBehaviour
{
    public tosaveitemscript tosaveitem;
    public Transform target;
    public string[] tipus;

    public bool CanAttach(attachablescript attach)
    {
        // Two untagged sides match each other; otherwise any shared tag is a match, so an empty
        // tag list on only one side never matches.
        if (tipus.Length == 0 && attach.tipus.Length == 0)
        {
            return true;
        }
        foreach (var targetType in tipus)
        {
            foreach (var attachType in attach.tipus)
            {
                if (targetType == attachType)
                {
                    return true;
                }
            }
        }
        return false;
    }

    [Serializable]
    public class saveclass : saveloadmanagerscript.saveclass
    {
        
    }
}
