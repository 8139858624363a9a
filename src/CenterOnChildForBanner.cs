/*
 * Turns a horizontal drag on the banner scroll view into a page change. On press it switches off
 * UICenterOnChild, cancels the controller's auto-advance and records the panel's clip offset. On
 * release it compares the new offset with the start and asks LobbyBannerController for the next,
 * previous or same banner. It then restarts the auto-advance timer.
 */
using UnityEngine;

[RequireComponent(typeof(LobbyBannerController))]
public class CenterOnChildForBanner : MonoBehaviour
{
    public UIPanel MyPanel;

    [SerializeField]
    LobbyBannerController LBC;

    public Movement MyMovement;
    public enum Movement { Horizontal, Vertical }
    public float MoveMomentum;

    [SerializeField]
    private float MySizeX, MySizeY;
    [SerializeField]
    private float StartX, StartY, StopX, StopY;

    void OnEnable()
    {
        if (LBC == null)
        {
            LBC = GetComponent<LobbyBannerController>();
        }

        MySizeX = MyPanel.GetViewSize().x;
        MySizeY = MyPanel.GetViewSize().y;
    }

    public void OnPress(bool isPress)
    {
        LBC.MyCenterOnChild.enabled = false;
        if (isPress)
        {
            LBC.CancelInvoke("NextBanner");
            StartX = MyPanel.clipOffset.x;
            StartY = MyPanel.clipOffset.y;
        }
        else
        {
            StopX = MyPanel.clipOffset.x;
            StopY = MyPanel.clipOffset.y;

            // Only horizontal drags are judged. With Movement.Vertical, a release just restarts
            // the timer. Example: MoveMomentum 50, StartX 0, StopX 80 gives a distance of 80 > 50
            // with StopX larger, so NextBanner is called. With StopX 30 the distance is under 50,
            // so NowBanner snaps back.
            if (MyMovement == Movement.Horizontal)
            {
                // No movement means no page call, only the timer restart below.
                if (StartX == StopX)
                {

                }
                else
                {
                    if (StartX < StopX)
                    {

                        if (MoveMomentum < Mathf.Abs(Mathf.Abs(StartX) - Mathf.Abs(StopX)))
                        {
                            LBC.NextBanner();
                        }
                        else
                        {
                            LBC.NowBanner();
                        }
                    }
                    else
                    {
                        if (MoveMomentum < Mathf.Abs(Mathf.Abs(StartX) - Mathf.Abs(StopX)))
                        {
                            LBC.PreviousBanner();
                        }
                        else
                        {
                            LBC.NowBanner();
                        }
                    }
                }
            }
            // Auto-advance is rescheduled on every release, whether or not a page change was
            // requested.
            LBC.Invoke("NextBanner", LBC.BannerMoveTime);
        }
    }
}
