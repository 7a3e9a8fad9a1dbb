/*
 * Holds an inspector-assigned array of Text elements; Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComponentBundle : MonoBehaviour
{
    public Text[] texts;
    
    void Start()
    {

    }

    void Update()
    {

    }
}
