// Stand-in for the game engine's UI components.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Image image;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// Unlike Unity's Toggle, setting isOn here is a plain field write and raises no
        /// onValueChanged event.
        /// </summary>
        public bool isOn;
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// A plain field in this stub, whereas Unity's Slider clamps value between minValue and
        /// maxValue and raises onValueChanged when it changes.
        /// </summary>
        public float value;
    }

    public class InputField : Selectable
    {
        public string text = string.Empty;
    }

    /// <summary>The caption shows options[value]: its text and its image.</summary>
    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public Sprite image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        List<OptionData> optionList = new List<OptionData>();
        int selected;
        public Text captionText;
        public Image captionImage;

        public List<OptionData> options
        {
            get => optionList;
            set
            {
                optionList = value;
                Refresh();
            }
        }

        public int value
        {
            get => selected;
            set
            {
                selected = Mathf.Max(0, System.Math.Min(value, optionList.Count - 1));
                Refresh();
            }
        }

        public void AddOptions(List<OptionData> added)
        {
            optionList.AddRange(added);
            Refresh();
        }

        public void AddOptions(List<string> added) => AddOptions(added.Select(text => new OptionData(text)).ToList());

        void Refresh()
        {
            OptionData shown = optionList.Count == 0 ? null : optionList[Mathf.Max(0, System.Math.Min(selected, optionList.Count - 1))];
            if (captionText != null)
                captionText.text = shown?.text ?? string.Empty;
            if (captionImage != null)
                captionImage.sprite = shown?.image;
        }
    }
}
