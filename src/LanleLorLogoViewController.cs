/*
 * On Start, subscribes to ReactToPointer's OnPointerSelected so that each selection opens a fixed
 * web address in the system browser.
 */
using UnityEngine;

public class LanleLorLogoViewController : MonoBehaviour
{
    public TwoPm.TooltipDemo.ReactToPointer ReactToPointer;

    private void Start()
    {
        this.ReactToPointer.OnPointerSelected += delegate()
        {
            Application.OpenURL("https://developer.example");
        };
    }

    private void Update()
    {

    }
}
