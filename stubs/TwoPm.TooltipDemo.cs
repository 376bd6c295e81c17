// Stand-in for the TwoPm.TooltipDemo tooltip package (ReactToPointer); not the package itself.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TwoPm.TooltipDemo
{
    /// <summary>
    /// Holds the text its tooltip shows and tells listeners when its object is clicked.
    /// </summary>
    public class ReactToPointer : Behaviour, IPointerClickHandler
    {
        public string TooltipMessage;

        public event Action OnPointerSelected;

        public void OnPointerClick(PointerEventData eventData)
        {
            OnPointerSelected?.Invoke();
        }
    }
}
