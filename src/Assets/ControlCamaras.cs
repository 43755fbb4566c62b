using UnityEngine;

/// <summary>
/// Cycles through the cameras in the array with the C key. Only one camera is switched on after
/// each change.
/// </summary>
public class ControlCamaras : MonoBehaviour
{
    public GameObject[] camaras;  // 0= arriba, 1=perspectiva, 2 = detras, 3= costado
    int indiceCam;
    int maxIndice;
    // Start is called before the first frame update
    void Start()
    {
        indiceCam = 0;
        maxIndice = camaras.Length;
        camaras[indiceCam].SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C)){
            cambiarCamara();
        }
    }
    //Si presiono C avanzo en el indice de camaras
    public void cambiarCamara()
    {
        indiceCam++;
        // Wraps back to index 0 after the last camera, so four cameras cycle 0,1,2,3,0.
        if (indiceCam >= maxIndice)
        {
            indiceCam = 0;
        }
        foreach (GameObject go in camaras)
        {
            go.SetActive(false);
        }
        //desactivo todas las camaras
        foreach (GameObject cam in camaras)
        {
            cam.SetActive(false);
        }
        //aqui activo la correspondiente
        camaras[indiceCam].SetActive(true);
    }
}
