using UnityEngine;

/// <summary>
/// The chosen car, a static shared by all instances and across scenes: each click picks the next of the six
/// player cars, and the click after the last picks the first.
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
        changemodel = (changemodel + 1) % 6;
        Debug.Log(changemodel + "  <<<<<<<<<<<<<<<");
    }
}
