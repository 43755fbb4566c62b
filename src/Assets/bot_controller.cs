using UnityEngine;
//EL NOMBRE ES POR LEGADO - EN VERDAD CONTROLA LOS CICLISTAS
public class bot_controller : MonoBehaviour
{   
    public float velBase;//velocidad real con la que se debe mover sin tomar en cuenta la velocidad del mundo
    public float actualVel;// es la velocidad actual del bot
    float velTotal;
    public float velMundo;
    public bool parado; //alerta para saber cuando un colider del semaforo manda una señal de roja, el bot debe detenerse
    public GameObject semaforoActual;
    public GameObject[] bodyParts;
    public Material[] botColors;


    // Start is called before the first frame update
    void Start()
    {
        //cambia de color al bot
        Material myMat = botColors[(int)Random.Range(0f, botColors.Length)];
        foreach(GameObject go in bodyParts)
        {
            go.GetComponent<MeshRenderer>().material = myMat;
        }
        //detecta si hay un semaforo cerca
        semaforoActual = null;
        //aqui se configura la velocidad de los bots en cada escena
        velBase = Random.Range(6f, 25f);
        // Stays 0 until Logica pushes the world speed from its Update.
        velMundo = 0;
        actualVel = velBase;
        //en el arranque, los bots inician con una rotacion aleatoria
       
            Vector3 rotZ = new Vector3(0f, 0f, Random.Range(0f, 360f));
            // A random start angle about Z spreads the bots around the world.
            transform.Rotate(rotZ);
        
    }

    // Update is called once per frame
    void Update()
    {
        AIBot();
        // Net turn is own speed minus world speed. actualVel 20 with velMundo 18 gives 2, i.e. 1
        // degree per second after scaling. A stopped bot turns at -velMundo.
        velTotal = actualVel - velMundo;

        //rota al bot compensando la velocidad del mundo
        Vector3 rotZ = new Vector3(0f, 0f, velTotal);
        transform.Rotate(rotZ * Time.deltaTime * 0.5f);
    }


    //Escucha de colison con el semaforo
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("semaforo"))
        {
            // Only the latest semaphore trigger is kept. Leaving any semaphore trigger clears it
            // and lets the bot move again.
            semaforoActual = other.gameObject;

        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag.Equals("semaforo"))
        {
            //salió del área de posible semaforo, debe volver a su velocidad lenta
            semaforoActual = null;
            parado = false;
        }
    }

    //setter
    public void setVelMundo(float v)
    {
        velMundo = v;
    }

    //rutina de movimiento del bot
    public void AIBot()
    {
        // The light is re-read every frame while inside, so a switch to green restarts the bot
        // without leaving the trigger.
        if (semaforoActual != null)
        {//si hay un semaforo cerca
            if (!semaforoActual.GetComponentInParent<Control_Luz>().estate)
            {
                //si el semaforo está cerrado o amarillo (sin esperar al cambio de amarillo a rojo para verificar que dio el batacazo)
                parado = true;
            }
            else
            {
                //si el semaforo está abierto o cambiando a verde
                parado = false;
            }
        }

       

        // Stopping is instant, but resuming ramps up 4 units per second: from 0 to velBase 20
        // takes 5 seconds. It can exceed velBase by at most one frame's step.
        switch (parado)
        {
            case false:
                //se está moviendo
                if (actualVel < velBase)
                {
                    actualVel += Time.deltaTime * 4f;
                }

                break;
            case true:
                //se está deteniendo
                actualVel = 0;


                break;
        }
    }


}
