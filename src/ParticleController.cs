using UnityEngine;

/// <summary>
/// 特效產生器
/// </summary>
public class ParticleController : MonoBehaviour {

  

	// Use this for initialization
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
     
	}
}
