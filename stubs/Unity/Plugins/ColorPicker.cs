// Replacement for the uCPf colour picker: it holds a colour, shows it on its preview when UpdateUI
// is called, and raises onValueChanged with the colour the user picks. Once set up (Start) it
// publishes its current colour, as the picker does when its UI is built.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace uCPf
{
    public class ColorPicker : MonoBehaviour
    {
        public class ColorEvent : UnityEvent<Color> { }
        public ColorEvent onValueChanged = new ColorEvent();
        public Graphic preview;
        public Color color { get; set; } = Color.white;

        void Start() => onValueChanged.Invoke(color);

        public void UpdateUI()
        {
            if (preview != null)
                preview.color = color;
        }

        /// <summary>The user picks a colour on the wheel.</summary>
        public void Pick(Color picked)
        {
            color = picked;
            UpdateUI();
            onValueChanged.Invoke(picked);
        }
    }
}
