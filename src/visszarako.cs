/*
 * Keeps this object's transform listed on mainscript.M while the object exists. Start adds it to
 * one of four lists chosen by the rb and onlyY flags, and OnDestroy removes it from the same list.
 * Both methods pick the list from the flags' current values, so the flags must not change in
 * between.
 */
using System.Collections.Generic;
using UnityEngine;

public class visszarako : MonoBehaviour
{
    public bool rb;
    public bool onlyY;
    void Start()
    {
        if (onlyY)
        {
            if (rb)
            {
                mainscript.M.visszarakniRBcsakY.Add(transform);
                return;
            }
            mainscript.M.visszaraknicsakY.Add(transform);
            return;
        }
        if (rb)
        {
            mainscript.M.visszarakniRB.Add(transform);
        }
        else
        {
            mainscript.M.visszarakni.Add(transform);
        }
    }

    /// <summary>
    /// Each removal is skipped when the transform is absent from the chosen list.
    /// </summary>
    private void OnDestroy()
    {
        if (onlyY)
        {
            if (rb)
            {
                if (mainscript.M.visszarakniRBcsakY.Contains(transform))
                {
                    mainscript.M.visszarakniRBcsakY.Remove(transform);
                }
            }
            else if (mainscript.M.visszaraknicsakY.Contains(transform))
            {
                mainscript.M.visszaraknicsakY.Remove(transform);
            }
            return;
        }
        if (rb)
        {
            if (mainscript.M.visszarakniRB.Contains(transform))
            {
                mainscript.M.visszarakniRB.Remove(transform);
            }
        }
        else if (mainscript.M.visszarakni.Contains(transform))
        {
            mainscript.M.visszarakni.Remove(transform);
        }
    }
}
