/*
 * Static helpers for UI updates that tolerate null, and for JSON-based copying, comparing and
 * loading of models.
 */
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Template.Helpers
{
    public static class Tools
    {
        public static void UpdateText(TextMeshProUGUI textMesh, string txt)
        {
            // An unassigned text or image is skipped instead of throwing.
            if (textMesh != null)
            {
                textMesh.text = txt;
            }
        }

        public static void UpdateSprite(Image image, Sprite sprite)
        {
            if (image != null)
            {
                image.sprite = sprite;
            }
        }

        public static T CloneJson<T>(T source)
        {
            // Makes a deep copy through a JSON round trip; only members that Newtonsoft serializes
            // survive.
            return source == null ? default(T) : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }

        public static bool IsEqualWith(this object source, object other)
        {
            // Two objects count as equal when their JSON text matches; members Newtonsoft skips
            // are not compared.
            return JsonConvert.SerializeObject(source) == JsonConvert.SerializeObject(other);
        }

        public static bool IsNullOrEmpty(this string txt)
        {
            // Works on a null reference too, because it is an extension method.
            return string.IsNullOrEmpty(txt);
        }

        /// <summary>
        /// Fills data from the json text, null when the text is not valid json
        /// </summary>
        public static T LoadDataModelFromJsonText<T>(T data, string jsonText) where T : class
        {
            try
            {
                // Fields absent from the text keep the values data already had.
                // JsonReaderException and JsonSerializationException derive from JsonException, so
                // both are caught.
                JsonConvert.PopulateObject(jsonText, data);
                return data;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// CrossFadeAlpha multiplies the colour's alpha: it is set full first, so a faded out graphic can fade in
        /// </summary>
        public static void CrossFadeAlphaFixed(this Graphic graphic, float alpha, float duration, bool ignoreTimeScale)
        {
            graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, 1f);
            graphic.CrossFadeAlpha(alpha, duration, ignoreTimeScale);
        }
    }

    public class AnimHelper
    {
    }
}
