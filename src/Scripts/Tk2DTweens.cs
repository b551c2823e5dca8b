using UnityEngine;

/// <summary>
/// tk2dTweenColor under the name its newer callers use: Duration, Play() and OnTweenColorFinished with the sprite.
/// </summary>
public class Tk2DTweenColor : tk2dTweenColor
{
    public delegate void OnTweenColorFinishedDelegate(tk2dSprite sprite);

    public event OnTweenColorFinishedDelegate OnTweenColorFinished;

    public float Duration
    {
        get { return Duraction; }
    }

    void Awake()
    {
        OnTweenColorFinishedEvent += () =>
        {
            if (OnTweenColorFinished != null)
            {
                OnTweenColorFinished(tkSprite);
            }
        };
    }

    public void Play()
    {
        if (tkSprite == null)
        {
            tkSprite = GetComponent<tk2dSprite>();
        }
        PlayOnce();
    }
}

/// <summary>
/// tk2dTweenPosition under the name its newer callers use, with Duration.
/// </summary>
public class Tk2DTweenPosition : tk2dTweenPosition
{
    public float Duration
    {
        get { return Duraction; }
    }
}

/// <summary>
/// tk2dTweenScale under the name its newer callers use, with Duration.
/// </summary>
public class Tk2DTweenScale : tk2dTweenScale
{
    public float Duration
    {
        get { return Duraction; }
    }
}
