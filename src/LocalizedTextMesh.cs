using UnityEngine;

/// <summary>
/// Use this component on any TextMeshes to localize the text lable.
/// THe Language.Get( keyValue ) method is used to retrieve the 
/// translation.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class LocalizedTextMesh : MonoBehaviour
{
    public string keyValue;

    public void Awake()
    {
        // Text is set once here. A later language switch shows only after LocalizeTextMesh is
        // called again.
        LocalizeTextMesh(keyValue);
    }

    public void LocalizeTextMesh(string keyValue)
    {
        // Only null is rejected. An empty key still goes to Language.Get.
        if (keyValue == null)
        {
            Debug.LogError("Please set the KeyValue that should be used for this TextMesh (" + name + ")");
            return;
        }

        TextMesh myTextMesh = gameObject.GetComponent<TextMesh>();

        myTextMesh.text = Language.Get(keyValue);
    }
}
