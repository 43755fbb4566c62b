// Anfitrion: hace el papel de Unity. Arma en codigo los objetos de la escena, llena sus campos
// como el Inspector, les envia sus mensajes y corre un cuadro por cada linea escrita.
using System;
using System.Linq;
using UnityEngine;
using VacuumShaders.CurvedWorld.Water;

//camaras
GameObject[] camaras = new[] { "arriba", "perspectiva", "detras", "costado" }.Select(n => new GameObject(n)).ToArray();
// All cameras start inactive; the status line prints the first active one, so an empty camera name
// means ControlCamaras has switched none on.
foreach (GameObject c in camaras)
    c.SetActive(false);
ControlCamaras controlCamaras = Crear<ControlCamaras>("camaras");
controlCamaras.camaras = camaras;

//semaforo con sus tres luces y dos triggers
Control_Luz semaforo = Crear<Control_Luz>("semaforo");
semaforo.materiales = new[] { Mat("verde"), Mat("rojo"), Mat("amarillo"), Mat("apagado") };
semaforo.luz = new[] { "luzVerde", "luzRoja", "luzAmarilla" }.Select(n => Crear<MeshRenderer>(n, padre: semaforo).gameObject).ToArray();
// Trigger colliders tagged semaforo and parented to the light; a line such as "olaVerde
// OnTriggerEnter amarillo" hands one of them to the wave's script.
Crear<Collider>("amarillo", "semaforo", semaforo);
Crear<Collider>("rojo", "semaforo", semaforo);

//ciclista
Control_personaje ciclista = Crear<Control_personaje>("ciclista");
Crear<Collider>("Front", "Player", ciclista);
Crear<Collider>("Back", "Player", ciclista);

//ola verde y su indicador
Control_Ola ola = Crear<Control_Ola>("olaVerde");
ola.indicadores = new[] { Mat("indicadorApagado"), Mat("indicadorEncendido") };
MeshRenderer indicador = Crear<MeshRenderer>("indicador", "indicadores");
indicador.material = ola.indicadores[0];
// The indicator needs a Collider of its own so that a command naming it as the third word passes a
// non-null Collider.
indicador.gameObject.AddComponent<Collider>();

GameObject mundo = new GameObject("mundo");

//bots
bot_controller[] bots = new[] { "bot1", "bot2" }.Select(n => Crear<bot_controller>(n, "bot")).ToArray();
foreach (bot_controller b in bots)
{
    b.bodyParts = new[] { "Cuerpo", "Casco" }.Select(p => Crear<MeshRenderer>(b.name + p, padre: b).gameObject).ToArray();
    b.botColors = new[] { Mat("azul"), Mat("naranja"), Mat("morado") };
}

Logica logica = Crear<Logica>("logica");
logica.ciclista = ciclista.gameObject;
logica.olaVerde = ola.gameObject;
logica.mundo = mundo;

//agua con su luz girada
GameObject agua = new GameObject("agua");
Material materialAgua = Mat("agua");
agua.AddComponent<WaterBase>().sharedMaterial = materialAgua;
agua.AddComponent<GerstnerDisplace>();
GameObject sol = new GameObject("sol");
sol.transform.eulerAngles = new Vector3(50, -30, 0);
agua.AddComponent<SpecularLighting>().specularLight = sol.transform;

// mundo, sol and the child objects are left out of escena, so they receive none of these messages;
// each phase reaches every object before the next begins, so all Awake calls finish before any
// Start.
GameObject[] escena = new[] { controlCamaras.gameObject, semaforo.gameObject, ciclista.gameObject, ola.gameObject, logica.gameObject, agua }
    .Concat(bots.Select(b => b.gameObject)).ToArray();
foreach (string mensaje in new[] { "Awake", "OnEnable", "Start" })
    foreach (GameObject go in escena)
        Enviar(go, mensaje);

string linea;
while ((linea = Console.ReadLine()) != null)
{
    string[] palabras = linea.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // GameObject.Find skips inactive objects, so inactive cameras cannot be targets; a one-word
    // line, or one whose first word names no active object, is read as keys, e.g. "C UpArrow"
    // presses both.
    GameObject destino = palabras.Length > 1 ? GameObject.Find(palabras[0]) : null;
    if (destino)
    {
        //el usuario hace de la fisica: mensaje con el collider del otro objeto
        GameObject otro = palabras.Length > 2 ? GameObject.Find(palabras[2]) : null;
        // A third word naming no active object is reported and nothing is sent; with only two
        // words the message carries null.
        if (palabras.Length > 2 && !otro)
            Console.WriteLine("no existe el objeto " + palabras[2]);
        else
            Enviar(destino, palabras[1], otro ? otro.GetComponent<Collider>() : null);
    }
    else
    {
        foreach (string p in palabras)
        {
            // Checking the names first keeps Enum.Parse from throwing on unknown words and from
            // accepting numeric strings such as "5".
            if (Enum.GetNames<KeyCode>().Contains(p))
                Input.teclasPulsadas.Add(Enum.Parse<KeyCode>(p));
            else
                Console.WriteLine("no existe la tecla ni el objeto " + p);
        }
    }

    // Every line, even an empty one, is one frame of a fixed 0.1 s.
    Time.deltaTime = 0.1f;
    foreach (GameObject go in escena)
        Enviar(go, "Update");
    // Clearing after Update makes a key count as pressed only in the frame of the line that named
    // it.
    Input.teclasPulsadas.Clear();

    // FirstOrDefault with ?. gives null when no camera is active, which the interpolation prints
    // as an empty name.
    Console.WriteLine($"camara {camaras.FirstOrDefault(c => c.activeSelf)?.name} | VelMundo {logica.VelMundo}"
        + $" | luces {string.Join(" ", semaforo.luz.Select(l => l.GetComponent<MeshRenderer>().material.name))} estate {semaforo.estate}"
        + $" | ciclista dir {ciclista.dir} enOla {ciclista.enOla} | bots {string.Join(" ", bots.Select(b => b.actualVel.ToString("F1")))}"
        + $" | ola {ola.transform.eulerAngles.z:F1} mundo {mundo.transform.eulerAngles.z:F1} | indicador {indicador.material.name}"
        + $" | agua {materialAgua.GetVector("_WorldLightDir")} desplazamiento {Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON")}");
}
foreach (GameObject go in escena)
    Enviar(go, "OnApplicationQuit");

static Material Mat(string nombre)
{
    return new Material { name = nombre };
}

static T Crear<T>(string nombre, string tag = "Untagged", Component padre = null) where T : Component, new()
{
    GameObject go = new GameObject(nombre);
    go.tag = tag;
    // padre goes through Object's conversion to bool, so a null parent leaves the new object at
    // the root.
    go.transform.parent = padre ? padre.transform : null;
    return go.AddComponent<T>();
}

//como Unity, una excepcion de un script se anota y el cuadro sigue
static void Enviar(GameObject go, string mensaje, object valor = null)
{
    try
    {
        // SendMessage invokes with DoNotWrapExceptions, so e is the script's own exception and its
        // real type name is logged rather than TargetInvocationException.
        go.SendMessage(mensaje, valor);
    }
    catch (Exception e)
    {
        Debug.Log(e.GetType().Name + " en " + go.name + "." + mensaje + ": " + e.Message);
    }
}
