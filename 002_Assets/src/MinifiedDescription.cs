using UnityEngine;

[System.Serializable]
public class MinifiedDescription : MonoBehaviour 
{
    public MinifiedDescription () 
    {    
    }

}
