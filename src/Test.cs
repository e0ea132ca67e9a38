using UnityEngine;

/// <summary>
/// Holds only the empty default Start and Update methods, so it adds no behaviour to its object.
/// </summary>
public class Test : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
       
    }
}
