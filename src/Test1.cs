using UnityEngine;

/// <summary>
/// All three Unity callbacks are empty, so this component performs no work at all.
/// </summary>
public class Test1 : MonoBehaviour
{
    void Awake()
    {
        
    }


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
