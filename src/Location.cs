/*
 * A scene area that caches its child backgrounds and scrolling decorations, then hides itself
 * until Gameplay activates it. While Ingame, Update measures how far the camera has travelled
 * since startX, and once that passes the current difficulty distance it asks Gameplay for the next
 * area, once per Begin. Reset calls Begin and then resets the children, and TranslateAllPlatforms
 * moves the origin along with the world.
 */
using UnityEngine;

public class Location : MonoBehaviour
{
    public enum Type
    {
        City,
        Cave,
        Woods,
        Island,
        Transition,
        Any
    }
    public Type type;

    public int VehicleTypeCount = 1;

    public SectorFactory.Type enterTransitionPattern = SectorFactory.Type.TransitionGap;
    public SectorFactory.Type exitTransitionPattern = SectorFactory.Type.UnionCloseNormal;

    protected BackgroundManager[] backgrounds;
    protected ScrollingDecoration[] scrollingDecorations;
    /// <summary>
    /// Stops BeginNextLocation from being called again on later frames; only Begin clears it.
    /// </summary>
    protected bool isReadyToEnd;
    protected float startX;

    public GameCamera gameCamera;
    public Gameplay gameplay;

    protected virtual void Awake()
    {
        backgrounds = GetComponentsInChildren<BackgroundManager>();
        scrollingDecorations = GetComponentsInChildren<ScrollingDecoration>();
        gameObject.SetActive(false);
    }

    protected virtual void Update()
    {
        if (gameplay.GetState() == Gameplay.State.Ingame)
        {
            // With startX at 50, the camera at 450 and a difficulty distance of 300, the travel is
            // 400, which triggers the next area.
            float movedDistance = gameCamera.transform.position.x - startX;
            if (movedDistance > gameplay.GetCurrentDifficultSetting().distance && !isReadyToEnd)
            {
                isReadyToEnd = true;
                gameplay.BeginNextLocation();
            }
        }
    }

    public virtual void TranslateAllPlatforms(float x, float y, float z) 
    {
        // startX moves by the same amount as the world, so the measured travel does not jump when
        // the world shifts.
        startX += x;
        foreach (BackgroundManager background in backgrounds)
        {
            background.TranslateAllPlatforms(x, y, z);
        }

        foreach (ScrollingDecoration scrollingDecoration in scrollingDecorations)
        {
            scrollingDecoration.transform.Translate(x, y, z);
        }
    }

    public void Begin()
    {
        startX = gameCamera.transform.position.x;
        isReadyToEnd = false;
    }

    public void SetActive(bool isActive) 
    {
        gameObject.SetActive(isActive);
    }

    public virtual void Reset()
    {
        Begin();

        foreach (BackgroundManager background in backgrounds)
        {
            background.Reset();
        }
        
        foreach (ScrollingDecoration scrollingDecoration in scrollingDecorations)
        {
            scrollingDecoration.Reset(gameCamera.transform.position);
        }
    }
}
