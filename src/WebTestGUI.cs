using UnityEngine;

public class WebTestGUI : MonoBehaviour
{

}
