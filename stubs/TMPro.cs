// Stand-in for TextMesh Pro (TMPro), which no registry serves: a text whose changes are written as a
// line each, in place of a screen.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Component
    {
        string textValue = "";

        public string text
        {
            get => textValue;
            set
            {
                if (value != textValue) Engine.Say(gameObject.name, "\"" + value + "\"");
                textValue = value;
            }
        }
    }
}
