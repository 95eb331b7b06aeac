using UnityEngine;

public class mirrorscript : MonoBehaviour
{
    mainscript m;
    public mainscript.mirror M;
    void Start()
    {
        m = mainscript.M;

        M.C.GetComponent<camscript>().mirror = true;

        // Every mirror gets its own copy of the template texture and material, so mirrors do not
        // share one image.
        M.rt = new RenderTexture(m.defMirrorTexture);

        M.C.targetTexture = M.rt;
        M.mat = new Material(m.defMirrorMaterial);
        M.mat.mainTexture = M.rt;


        M.rt.Create();

        // The camera image is also used as emission so the mirror shows up in the dark.
        M.mat.SetTexture("_EmissionMap", M.rt);
        M.R.material = M.mat;

        m.Mirrors.Add(M);
        M.T = transform;

        M.Turn(m.Settings.BMirrors);

    }
    private void OnDestroy()
    {
        // Frees the GPU texture, destroys this mirror's texture and material copies, and drops the
        // mirror from the global list so it is no longer updated.
        M.rt.Release();
        Destroy(M.rt);
        Destroy(M.mat);
        m.Mirrors.Remove(M);
    }
}
