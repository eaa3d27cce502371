/*
 * Wraps a Scaleform movie that takes focus and publishes itself through the static instance, the
 * last one built taking the slot; OpenGate and CloseGate invoke movie functions through the Value
 * that OnRegisterSWFCallback stores, so that callback must run first.
 */
using UnityEngine;
using Scaleform;
using Scaleform.GFx;

public class RenderTextureDemo : Movie
{
    protected Value theMovie;

    public static RenderTextureDemo instance;

    public RenderTextureDemo(SFManager sfmgr, SFMovieCreationParams cp)
        : base(sfmgr, cp)
    {
        SFMgr = sfmgr;

        //receives actions and has mouse focus as well
        SetFocus(true);

        instance = this;
    }

    public void OnRegisterSWFCallback(Value movieRef)
    {
        theMovie = movieRef;
    }

    public void OpenGate()
    {
        theMovie.Invoke("openGate");

    }

    public void CloseGate()
    {
        theMovie.Invoke("closeGate");
    }
}
