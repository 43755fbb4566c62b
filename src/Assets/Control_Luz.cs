using UnityEngine;

public class Control_Luz : MonoBehaviour
{
    public Material[] materiales; // 0 =verde, 1= rojo, 2 = amarillo, 3= apagado 
    public GameObject[] luz;  //0=verde, 1=rojo, 2=amarillo       

    public bool estate;//true = pueden pasar los bots

    // Start is called before the first frame update
    void Start()
    {
        // Starts with the first lamp lit and the rest showing materiales[3], matching
        // cambiarLuz(0) and estate = true.
        luz[0].GetComponent<MeshRenderer>().material = materiales[0];
        luz[1].GetComponent<MeshRenderer>().material = materiales[3];
        luz[2].GetComponent<MeshRenderer>().material = materiales[3];
        estate = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Lights one lamp and sets the others to materiales[3]. 0 lights luz[0] with materiales[0], 1
    /// lights luz[2] with materiales[1], 2 lights luz[1] with materiales[2]. Any other value
    /// changes nothing.
    /// </summary>
    public void cambiarLuz(int val)
    {
        //0= verde, 1= rojo, 2= amarillo
        switch (val){
            case 0:
                luz[0].GetComponent<MeshRenderer>().material = materiales[0];
                luz[1].GetComponent<MeshRenderer>().material = materiales[3];
                luz[2].GetComponent<MeshRenderer>().material = materiales[3];
                break;
            case 1:
                luz[0].GetComponent<MeshRenderer>().material = materiales[3];
                luz[1].GetComponent<MeshRenderer>().material = materiales[3];
                luz[2].GetComponent<MeshRenderer>().material = materiales[1];
                break;
            case 2:
                luz[0].GetComponent<MeshRenderer>().material = materiales[3];
                luz[1].GetComponent<MeshRenderer>().material = materiales[2];
                luz[2].GetComponent<MeshRenderer>().material = materiales[3];
                break;
        }
        //estate define si los bots pueden pasa
        if (val == 0)
        {
            // Only 0 lets bots pass. 1 and 2 both stop them, and other values leave estate as it
            // was.
            estate = true;
        }
        else if (val == 1 || val == 2)
        {
            estate = false;
        }
    }

   

}
