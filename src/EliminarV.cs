using UnityEngine;

/// <summary>
/// Both Unity callbacks are empty, so attaching this component changes nothing at run time.
/// </summary>
public class EliminarV : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
