/*
 * Each frame, feeds this object's Camera render texture into Scaleform. When an SFCamera exists
 * and its manager returns a non-null first top movie, that movie's texture named texture1 is
 * replaced with the render texture, and the native texture pointer is logged.
 */
using UnityEngine;

public class TextureInSwf : MonoBehaviour
{

    // Use this for initialization
    public void Start()
    {
        Debug.Log("Start");
    }

    // Update is called once per frame
    public void Update()
    {
        RenderTexture rt = (GetComponent("Camera") as Camera).targetTexture;
        SFCamera sfCam = (SFCamera)SFCamera.FindObjectOfType(typeof(SFCamera));
        if (sfCam)
        {
            Scaleform.SFManager sfm = sfCam.GetSFManager();
            Scaleform.GFx.Movie mv = sfm.GetTopMovie()[0];
            if (mv != null)
            {
                Debug.Log("GetNativeTexturePtr: " + rt.GetNativeTexturePtr());
                sfm.ReplaceTexture(mv.GetID(), "texture1", rt);
            }
        }
    }
}
