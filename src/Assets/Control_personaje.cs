using UnityEngine;

public class Control_personaje : MonoBehaviour
{   
    public bool enOla;//true= en una ola
   
    public int dir; // -1 atrás, 1 adelante, 0 quieto
    // Start is called before the first frame update
    void Start()
    {
        // Starts held by a wave. Control_Ola changes enOla and dir, and Logica sends dir to the
        // server whenever it changes.
        enOla = true;
        dir = 0;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void setOla(bool nb)
    {
        enOla = nb;
    }
}
