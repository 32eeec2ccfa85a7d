using UnityEngine;

/// <summary>
/// Counts clicks in a static shared by all instances and across scenes.
/// </summary>
[System.Serializable]
public class ChangeModel : MonoBehaviour
{
    [System.NonSerialized]
    public static int changemodel;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void OnClick()
    {
        changemodel++;
        Debug.Log(changemodel + "  <<<<<<<<<<<<<<<");
    }
}
