using UnityEngine;

public class Control_Ola : MonoBehaviour
{   
    public float velBase= 18;//velocidad constante a la que debe ir, cuando el personaje no esté
    private float velTotal;
    public float velMundo;
    public bool indicadorIsActive = true;
    public Material[] indicadores;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
        // velTotal is the wave speed minus the world speed. With velBase 18 and velMundo 18 it is
        // 0, so the wave does not turn on its own.
        velTotal = velBase - velMundo;

        //se suma a la velocidad de rotacion del mundo para compensar la perdida de peso del personaje cuand está flotando
        Vector3 rotZ = new Vector3(0f, 0f, velTotal);
        // Same deltaTime and 0.5 scale as the world and the bots, so the speeds compare directly:
        // 18 means 9 degrees per second about Z.
        transform.Rotate(rotZ * Time.deltaTime * 0.5f);
    }


    /// <summary>
    /// Entering a semaphore trigger named "amarillo" sets state 2, and any other name sets state 1.
    /// Both states make bots stop.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        //comprueba si el personaje ya pasó por esta zona, osea, si en esta traceción ya paro o no por el semaforo
        if (other.tag.Equals("semaforo")){
            //considero peligroso que el nombre sea total  y fijo, en muchos posibles semaforos con el mismo nombre
            if (other.name.Equals("amarillo"))
            {
                other.GetComponentInParent<Control_Luz>().cambiarLuz(2);
            }
            else
            {
                other.GetComponentInParent<Control_Luz>().cambiarLuz(1);
            }
            
        }
        //esto sucede cuando el personaje toca los triggers de una ola, detiene al personaje
        if (other.tag.Equals("Player"))
        {
            //si la ola está desactivada no hay que detener el personaje
            if (other.GetComponentInParent<Control_personaje>().dir == -1 && other.name.Equals("Back")){
                // A Back trigger only holds a rider moving backward, and a Front trigger only one
                // moving forward. dir 0 then marks the rider as held.
                other.GetComponentInParent<Control_personaje>().setOla(true);//se detiene
                other.GetComponentInParent<Control_personaje>().dir = 0; // se atora
            }
            if (other.GetComponentInParent<Control_personaje>().dir == 1 && other.name.Equals("Front"))
            {
                other.GetComponentInParent<Control_personaje>().setOla(true);//se detiene
                other.GetComponentInParent<Control_personaje>().dir = 0; // se atora
            }
            
        }
        //cambia el indicador
        if (other.tag.Equals("indicadores"))
        {
            // The indicator shows indicadores[1] while inside and gets indicadores[0] back on
            // exit.
            other.GetComponent<MeshRenderer>().material = indicadores[1];
        }

    }

    /// <summary>
    /// Exit mirrors entry: "amarillo" returns the light to 0 so bots may pass, and any other name
    /// sets 2.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        //comprueba si el personaje va a pasar por esta zona
        if (other.tag.Equals("semaforo")){
            if (other.name.Equals("amarillo"))
            {
                other.GetComponentInParent<Control_Luz>().cambiarLuz(0);
            }
            else
            {
                other.GetComponentInParent<Control_Luz>().cambiarLuz(2);
            }
        }

        //comprueba si el personaje pasa de una ola a otra
        if (other.tag.Equals("Player"))
        {
            //si la ola está activada lo puede detener
            if(other.GetComponentInParent<Control_personaje>().dir == 0)
            {
                // Only a held rider (dir 0) is released. Leaving through Front sets dir 1 and
                // through Back sets -1. Any other name leaves dir at 0 while enOla is false.
                other.GetComponentInParent<Control_personaje>().setOla(false);
                if (other.name.Equals("Front"))
                {
                    other.GetComponentInParent<Control_personaje>().dir = 1;
                }
                else if (other.name.Equals("Back"))
                {
                    other.GetComponentInParent<Control_personaje>().dir = -1;
                }
            }
           
        }

        //vuelve al color original
        if (other.tag.Equals("indicadores")){
            other.GetComponent<MeshRenderer>().material = indicadores[0];
        }
    }

    //setter
    public void setVelMundo(float v)
    {
        velMundo = v;
    }

    

}
