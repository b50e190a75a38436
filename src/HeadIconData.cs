using UnityEngine;
using System;

public class HeadIconData : MonoBehaviour
{
    public UInt16 m_ID = 0;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
