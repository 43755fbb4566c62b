using System;
using System.IO;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// Links the world speed to a TCP server on localhost. It sends the rider's dir as a line when it
/// changes and reads speed lines on a background thread.
/// </summary>
public class Logica : MonoBehaviour
{
    bool socketReady;  //para que atrape el error de la conexion
    bool recibiendo; // para recibir la velocidad del mundo
    TcpClient mySocket;
    NetworkStream theStream;
    StreamWriter theWriter;
    StreamReader theReader;

    public GameObject ciclista;
    public float VelMundo;
    int prevDir;// guarda la dirección del usuario  -1 = atras, 0 = quieto, 1 -> adelante
    public GameObject[] bots;
    public GameObject olaVerde; // coloco la ola de balances constantes de la velocidad del mundo
    public GameObject mundo;
    //hilo: 
  
    Thread thread1; // inicializo un hilo
    //recibir datos del socket

    string Host = "127.0.0.1";
    int Port = 5000;


    bool comActivada;//estado de comunicacion
    string protocolo = string.Empty; // protocolo o mensaje enviado del cliente al servidor

    // Start is called before the first frame update
    void Start()
    {
        //busco los bots en la escena
        bots = GameObject.FindGameObjectsWithTag("bot");

        // 18 equals Control_Ola's default velBase, so the green wave starts with no speed of its
        // own.
        VelMundo = 18;
        //capturo la direccion inicial del usuario
        prevDir = ciclista.GetComponent<Control_personaje>().dir;

        //inicio el socket y creo el hilo para ejecutar un WorkerThread
        setupSocket();
        recibiendo = true;
        // Reading runs on its own thread because ReadLine blocks until a full line arrives.
        thread1 = new Thread(new ThreadStart(WorkThreadFunction));
        thread1.Start();

    }

    // Update is called once per frame
    void Update()
    {
        checkRiderState(); // verifica si se inicio a utilizer la bicicleta
        //acelerar y desacelerar la ola verde y el mundo
      

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            // Each arrow press changes the speed by 1. The next value read from the server
            // overwrites it.
            VelMundo = VelMundo+1 ;
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            VelMundo = VelMundo-1 ;
        }
        //ola verde y mundo reciben la velocidad actual
        olaVerde.GetComponent<Control_Ola>().setVelMundo(VelMundo);
        // A speed of 18 turns the world 9 degrees per second, the same scale used by the wave and
        // the bots.
        Vector3 rotZ = new Vector3(0f, 0f, VelMundo);
        mundo.transform.Rotate(rotZ * Time.deltaTime *0.5f);
        foreach(GameObject go in bots)
        {
            go.GetComponent<bot_controller>().setVelMundo(VelMundo);
        }
        // Runs every frame, so setupSocket is retried each frame while socketReady is false.
        maintainConnection();
    }
    //esta funcion envia la direccion del ciclista al servidor cuando cambia
    public void checkRiderState()
    {
        if (ciclista.GetComponent<Control_personaje>().dir != prevDir)
        {
            prevDir = ciclista.GetComponent<Control_personaje>().dir;
            // dir is sent as decimal text with CRLF appended, e.g. -1 goes out as "-1\r\n".
            writeSocket(prevDir + string.Empty);
        }
    }
    public void WorkThreadFunction()
    {
        while (recibiendo)
        {
            try
            {
                // Returns empty while not connected, so the loop only sleeps 100 ms and tries
                // again.
                string message = readSocket();
                if (!message.Equals(string.Empty) && message != null)
                {//lee el mensaje
                    protocolo = message; // y lo coloca en el protocolo
                    // A line that float.Parse rejects keeps the previous VelMundo. Parsing uses
                    // the current culture's decimal separator.
                    try
                    {
                        //la velocidad que llega del cliente es una cadena
                        //se convierte en numero para ser usada
                        VelMundo = float.Parse(protocolo);
                    }
                    catch (Exception)
                    {

                        //saltarse la lectura del valor
                    }
                    finally
                    {
                        Debug.Log(protocolo+ "  vel"+VelMundo);
                    }
                    
                }
               Thread.Sleep(100);

            }
            catch (Exception)
            {
            }
        }
    }
    public void setupSocket()
    {
        try
        {
            mySocket = new TcpClient(Host, Port);
            theStream = mySocket.GetStream();
            theReader = new StreamReader(theStream);
            socketReady = true;
            Debug.Log("conexion exitosa");
        }
        catch (Exception e)
        {
            Debug.Log("Socket error:" + e);
        }
    }
    public void writeSocket(string theLine)
    {//escribe en el socket
        if (!socketReady)
            return;
        String linea = theLine + "\r\n";
        Debug.Log("voy a enviar: " + linea);
        // Each call wraps the same stream in a new StreamWriter. Flush pushes the line out at
        // once.
        theWriter = new StreamWriter(theStream);
        theWriter.Write(linea);
        theWriter.Flush();
        Debug.Log("Envie: " + linea);
    }
    public string readSocket()
    {//lee en el socket
        string result = string.Empty;
        if (socketReady)
        {
            //lee una linea completa; null si el servidor cerro la conexion
            string returndata = theReader.ReadLine();
            // A null line means the server closed the stream. Clearing socketReady makes Update
            // reconnect.
            socketReady = returndata != null;
            result = returndata ?? string.Empty;
            Debug.Log("meseeee: " + result);

        }

        return result;
    }
    public void closeSocket()
    {
        // Clearing this flag ends the reader loop after its current pass. Errors from Abort and
        // Interrupt are swallowed.
        recibiendo = false;

        //aborto el hilo 
        try
        {
            thread1.Abort();
        }
        catch (Exception) { }


        try
        {
            thread1.Interrupt();
        }
        catch (Exception) { }
        //cierro las comunicaciones
        if (!socketReady)
            return;
        // The reader and client are closed only while socketReady is true.
        theReader.Close();
        mySocket.Close();
        socketReady = false;
    }

    //vuelve a abrir el socket, en caso de perder la conexion
    public void maintainConnection()
    {
        if (!socketReady)
        {
            setupSocket();
        }
    }
    void OnApplicationQuit()
    {
        closeSocket();
        print("Running end, port closed");
    }
}
