/*
 * Creates the Scaleform render-to-texture movie once, retrying on every Update until it succeeds.
 * It waits for an SFCamera and a set MovieClassName, then uses the named type if it resolves and
 * derives from Scaleform.GFx.Movie, and the base Movie type otherwise.
 */
using System;
using UnityEngine;

public class MyRTT : SFRTT
{
    bool bSucceeded;

    public virtual void Start()
    {
        base.Start();
    }

    public virtual void Update()
    {
        base.Update();
        // bSucceeded is set after the first successful CreateRenderMovie, so later frames only run
        // the base update.
        if (!bSucceeded)
        {
            SFCamera sfCam = (SFCamera)SFCamera.FindObjectOfType(typeof(SFCamera));
            if (sfCam == null) return;
            if (MovieClassName != null)
            {
                Type movieType = Type.GetType(MovieClassName);
                Type baseType = Type.GetType(typeof(Scaleform.GFx.Movie).AssemblyQualifiedName);
                if (movieType != null && movieType.IsSubclassOf(baseType))
                {
                    if (CreateRenderMovie(sfCam, movieType))
                        bSucceeded = true;
                }
                else
                {
                    if (CreateRenderMovie(sfCam, baseType))
                        bSucceeded = true;
                }
            }
        }
    }
}
