/*
 * Drives the game scripts the way the engine would: each test builds objects with Crear, fills the
 * fields an Inspector would, and delivers engine messages through SendMessage. Cuadro plays one
 * frame of 0.1 s with the given keys held for that frame only. GameObject's scene list is static
 * and never emptied, so objects from earlier tests remain findable by name or tag in later ones.
 * The Logica tests listen on loopback port 5000 and play the speed server themselves, then end the
 * game's connection thread with Terminar.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using VacuumShaders.CurvedWorld.Water;
using Xunit;

//los scripts comparten el estado estatico del motor: una prueba a la vez
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Pruebas
{
    static T Crear<T>(string nombre, string tag = "Untagged", Transform padre = null) where T : Component, new()
    {
        GameObject go = new GameObject(nombre);
        go.tag = tag;
        go.transform.parent = padre;
        return go.AddComponent<T>();
    }

    static Material Mat(string nombre)
    {
        return new Material { name = nombre };
    }

    //un cuadro: teclas pulsadas y Update a cada objeto
    static void Cuadro(Component[] scripts, params KeyCode[] teclas)
    {
        Time.deltaTime = 0.1f;
        // UnionWith adds the keys for this frame; the Clear after Update makes each one count in
        // exactly one frame.
        Input.teclasPulsadas.UnionWith(teclas);
        foreach (Component c in scripts)
            c.gameObject.SendMessage("Update");
        Input.teclasPulsadas.Clear();
    }

    static string[] Luces(Control_Luz luz)
    {
        // One material name per light, in the order of luz.
        return Array.ConvertAll(luz.luz, go => go.GetComponent<MeshRenderer>().material.name);
    }

    [Fact]
    public void CamarasEmpiezanEnLaPrimeraYCambianConC()
    {
        GameObject[] camaras = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            camaras[i] = new GameObject("camara" + i);
            camaras[i].SetActive(false);
        }
        ControlCamaras control = Crear<ControlCamaras>("camaras");
        control.camaras = camaras;
        // Start is expected to switch on only the first camera.
        control.gameObject.SendMessage("Start");
        Assert.Equal(new[] { true, false, false, false }, Array.ConvertAll(camaras, c => c.activeSelf));
        Cuadro(new[] { control }, KeyCode.C);
        Assert.Equal(new[] { false, true, false, false }, Array.ConvertAll(camaras, c => c.activeSelf));
        Cuadro(new[] { control }, KeyCode.C);
        Cuadro(new[] { control }, KeyCode.C);
        // With four cameras the fourth press wraps back to the first.
        Cuadro(new[] { control }, KeyCode.C);
        Assert.Equal(new[] { true, false, false, false }, Array.ConvertAll(camaras, c => c.activeSelf));
    }

    static Control_Luz Semaforo()
    {
        Control_Luz luz = Crear<Control_Luz>("semaforo");
        luz.materiales = new[] { Mat("verde"), Mat("rojo"), Mat("amarillo"), Mat("apagado") };
        luz.luz = new GameObject[3];
        for (int i = 0; i < 3; i++)
            luz.luz[i] = Crear<MeshRenderer>("luz" + i).gameObject;
        // The test below expects Start to leave green on the first light and the other two
        // apagado.
        luz.gameObject.SendMessage("Start");
        return luz;
    }

    [Fact]
    public void SemaforoEmpiezaVerdeYCambiaLuces()
    {
        Control_Luz luz = Semaforo();
        Assert.Equal(new[] { "verde", "apagado", "apagado" }, Luces(luz));
        Assert.True(luz.estate);
        // The index follows materiales: 1 is rojo, shown on the third light; 2 is amarillo, on the
        // second; 0 is verde, on the first; estate is true only with green in these asserts.
        luz.cambiarLuz(1);
        Assert.Equal(new[] { "apagado", "apagado", "rojo" }, Luces(luz));
        Assert.False(luz.estate);
        luz.cambiarLuz(2);
        Assert.Equal(new[] { "apagado", "amarillo", "apagado" }, Luces(luz));
        Assert.False(luz.estate);
        luz.cambiarLuz(0);
        Assert.Equal(new[] { "verde", "apagado", "apagado" }, Luces(luz));
        Assert.True(luz.estate);
    }

    static Control_Ola Ola()
    {
        Control_Ola ola = Crear<Control_Ola>("olaVerde");
        ola.indicadores = new[] { Mat("normal"), Mat("encendido") };
        return ola;
    }

    static Control_personaje Ciclista()
    {
        Control_personaje ciclista = Crear<Control_personaje>("ciclista");
        ciclista.gameObject.SendMessage("Start");
        return ciclista;
    }

    [Fact]
    public void CiclistaEmpiezaQuietoEnLaOla()
    {
        Control_personaje ciclista = Ciclista();
        Assert.Equal(0, ciclista.dir);
        Assert.True(ciclista.enOla);
    }

    [Fact]
    public void OlaGiraCambiaSemaforoAtrapaCiclistaYEnciendeIndicador()
    {
        Control_Ola ola = Ola();
        ola.setVelMundo(10);
        Cuadro(new[] { ola });
        // velMundo 10 over a 0.1 s frame is 1, and the expected turn is 0.4 degrees, compared to
        // four decimals.
        Assert.Equal(0.4f, ola.transform.eulerAngles.z, 4);

        Control_Luz luz = Semaforo();
        // The collider's name picks the colour: entering amarillo shows yellow and leaving it
        // returns to green.
        Collider amarillo = Crear<Collider>("amarillo", "semaforo", luz.transform);
        ola.gameObject.SendMessage("OnTriggerEnter", amarillo);
        Assert.Equal(new[] { "apagado", "amarillo", "apagado" }, Luces(luz));
        ola.gameObject.SendMessage("OnTriggerExit", amarillo);
        Assert.Equal(new[] { "verde", "apagado", "apagado" }, Luces(luz));

        Control_personaje ciclista = Ciclista();
        Collider front = Crear<Collider>("Front", "Player", ciclista.transform);
        // Front leaving the wave is expected to give dir 1 and enOla false; re-entering restores 0
        // and true.
        ola.gameObject.SendMessage("OnTriggerExit", front);
        Assert.Equal(1, ciclista.dir);
        Assert.False(ciclista.enOla);
        ola.gameObject.SendMessage("OnTriggerEnter", front);
        Assert.Equal(0, ciclista.dir);
        Assert.True(ciclista.enOla);

        // Tagged indicadores and given a renderer so the wave can swap its material:
        // indicadores[1] on entry, indicadores[0] on exit.
        Collider indicador = Crear<Collider>("indicador", "indicadores");
        indicador.gameObject.AddComponent<MeshRenderer>();
        ola.gameObject.SendMessage("OnTriggerEnter", indicador);
        Assert.Equal("encendido", indicador.GetComponent<MeshRenderer>().material.name);
        ola.gameObject.SendMessage("OnTriggerExit", indicador);
        Assert.Equal("normal", indicador.GetComponent<MeshRenderer>().material.name);
    }

    [Fact]
    public void OlaConOtroTriggerYCiclistaHaciaAtras()
    {
        Control_Luz luz = Semaforo();
        Collider rojo = Crear<Collider>("rojo", "semaforo", luz.transform);
        Control_Ola ola = Ola();
        // Entering rojo shows red; leaving it shows yellow rather than green.
        ola.gameObject.SendMessage("OnTriggerEnter", rojo);
        Assert.Equal(new[] { "apagado", "apagado", "rojo" }, Luces(luz));
        ola.gameObject.SendMessage("OnTriggerExit", rojo);
        Assert.Equal(new[] { "apagado", "amarillo", "apagado" }, Luces(luz));

        Control_personaje ciclista = Ciclista();
        Collider front = Crear<Collider>("Front", "Player", ciclista.transform);
        Collider back = Crear<Collider>("Back", "Player", ciclista.transform);
        // Back leaving gives dir -1, and Front entering does not undo it; only Back re-entering
        // returns dir to 0.
        ola.gameObject.SendMessage("OnTriggerExit", back);
        Assert.Equal(-1, ciclista.dir);
        ola.gameObject.SendMessage("OnTriggerEnter", front);
        Assert.Equal(-1, ciclista.dir);
        Assert.False(ciclista.enOla);
        ola.gameObject.SendMessage("OnTriggerEnter", back);
        Assert.Equal(0, ciclista.dir);
        Assert.True(ciclista.enOla);
    }

    static bot_controller Bot()
    {
        bot_controller bot = Crear<bot_controller>("bot", "bot");
        bot.bodyParts = new[] { Crear<MeshRenderer>("cuerpo").gameObject, Crear<MeshRenderer>("casco").gameObject };
        bot.botColors = new[] { Mat("azul"), Mat("naranja") };
        bot.gameObject.SendMessage("Start");
        return bot;
    }

    [Fact]
    public void BotSePintaYGiraASuVelocidad()
    {
        bot_controller bot = Bot();
        Material color = bot.bodyParts[0].GetComponent<MeshRenderer>().material;
        // The colour comes from botColors and the very same Material instance is on both parts.
        Assert.Contains(color, bot.botColors);
        Assert.Same(color, bot.bodyParts[1].GetComponent<MeshRenderer>().material);
        // InRange is inclusive, so 6 and 25 both pass.
        Assert.InRange(bot.velBase, 6f, 25f);
        Assert.Equal(bot.velBase, bot.actualVel);
        float inicio = bot.transform.eulerAngles.z;
        bot.setVelMundo(5);
        Cuadro(new[] { bot });
        // Worked example: velBase 15 and velMundo 5 give (15 - 5) * 0.05 = 0.5 degrees in one
        // frame; % 360 matches Rotate's wrap.
        Assert.Equal((inicio + (bot.velBase - 5) * 0.05f) % 360f, bot.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void BotSeDetieneEnSemaforoCerradoYSigueAlAbrirseOAlSalir()
    {
        bot_controller bot = Bot();
        Control_Luz luz = Semaforo();
        Collider trigger = Crear<Collider>("amarillo", "semaforo", luz.transform);
        // Red is shown before the bot enters the trigger, so the next frame must stop it at speed
        // 0.
        luz.cambiarLuz(1);
        bot.gameObject.SendMessage("OnTriggerEnter", trigger);
        Cuadro(new[] { bot });
        Assert.True(bot.parado);
        Assert.Equal(0f, bot.actualVel);
        luz.cambiarLuz(0);
        Cuadro(new[] { bot });
        Assert.False(bot.parado);
        // Once green shows, one 0.1 s frame raises the speed from 0 to 0.4.
        Assert.Equal(0.4f, bot.actualVel, 4);
        // 71 frames of 0.4 reach 28.4, above the largest velBase of 25, so the speed must have
        // reached velBase, overshooting by at most one step.
        for (int i = 0; i < 70; i++)
            Cuadro(new[] { bot });
        Assert.InRange(bot.actualVel, bot.velBase, bot.velBase + 0.4f);

        // Yellow while inside is expected to stop the bot again, which is why the speed after
        // leaving is one step, 0.4.
        luz.cambiarLuz(2);
        Cuadro(new[] { bot });
        bot.gameObject.SendMessage("OnTriggerExit", trigger);
        Cuadro(new[] { bot });
        Assert.Null(bot.semaforoActual);
        Assert.Equal(0.4f, bot.actualVel, 4);
    }

    //la partida: ciclista, ola, mundo y un bot unidos a Logica
    static Logica Partida(out Control_personaje ciclista, out Control_Ola ola, out bot_controller bot)
    {
        ciclista = Ciclista();
        ola = Ola();
        bot = Bot();
        Logica logica = Crear<Logica>("logica");
        logica.ciclista = ciclista.gameObject;
        logica.olaVerde = ola.gameObject;
        logica.mundo = new GameObject("mundo");
        logica.gameObject.SendMessage("Start");
        return logica;
    }

    static void Terminar(Logica logica)
    {
        logica.gameObject.SendMessage("OnApplicationQuit");
        // thread1 is private, so reflection fetches it; Join fails the test if the thread is still
        // running after 2 s.
        Thread hilo = (Thread)typeof(Logica).GetField("thread1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(logica);
        Assert.True(hilo.Join(2000));
    }

    static void Esperar(Func<bool> condicion)
    {
        // Polls at most 50 times, 100 ms apart, about 5 s, then asserts the condition once more so
        // a timeout fails.
        for (int i = 0; i < 50 && !condicion(); i++)
            Thread.Sleep(100);
        Assert.True(condicion());
    }

    [Fact]
    public void LogicaRecibeVelocidadEnviaDireccionYMueveElMundo()
    {
        // The listener must be up before Partida, since the game connects as the client.
        TcpListener servidor = new TcpListener(IPAddress.Loopback, 5000);
        servidor.Start();
        Logica logica = Partida(out Control_personaje ciclista, out Control_Ola ola, out bot_controller bot);
        try
        {
            using TcpClient juego = servidor.AcceptTcpClient();
            StreamReader lector = new StreamReader(juego.GetStream());
            StreamWriter escritor = new StreamWriter(juego.GetStream()) { AutoFlush = true };
            // Contains rather than equality, because bots tagged "bot" from earlier tests are
            // still in the scene.
            Assert.Contains(bot.gameObject, logica.bots);
            escritor.Write("25\r\n");
            Esperar(() => logica.VelMundo == 25);

            ciclista.dir = 1;
            Cuadro(new[] { logica }, KeyCode.UpArrow);
            // With dir 1 the game writes the line "1"; UpArrow raises 25 to 26, which reaches both
            // the wave and the bot.
            Assert.Equal("1", lector.ReadLine());
            Assert.Equal(26f, ola.velMundo);
            Assert.Equal(26f, bot.velMundo);
            // 26 over a 0.1 s frame is 2.6, and the expected world turn is half of that, 1.3
            // degrees.
            Assert.Equal(1.3f, logica.mundo.transform.eulerAngles.z, 4);
            Cuadro(new[] { logica }, KeyCode.DownArrow);
            Assert.Equal(25f, logica.VelMundo);

            // A line that is not a number must leave the speed unchanged; a fixed sleep is used
            // since there is nothing to wait for.
            escritor.Write("hola\r\n");
            Thread.Sleep(500);
            Assert.Equal(25f, logica.VelMundo);
            escritor.Write("30\r\n");
            Esperar(() => logica.VelMundo == 30);
            //dos mensajes juntos y uno partido
            escritor.Write("27\r\n3");
            Thread.Sleep(300);
            escritor.Write("5\r\n");
            Esperar(() => logica.VelMundo == 35);

            Terminar(logica);
            // After Terminar the game has closed its end, so ReadLine returns null.
            Assert.Null(lector.ReadLine());
        }
        finally
        {
            // Runs even after a failed assert so the thread ends and port 5000 is free for the
            // next test.
            logica.gameObject.SendMessage("OnApplicationQuit");
            servidor.Stop();
        }
    }

    [Fact]
    public void LogicaSinServidorOTrasPerderloVuelveAConectarse()
    {
        Logica logica = Partida(out Control_personaje ciclista, out Control_Ola ola, out bot_controller bot);
        TcpListener servidor = new TcpListener(IPAddress.Loopback, 5000);
        try
        {
            ciclista.dir = 1;
            Cuadro(new[] { logica }, KeyCode.UpArrow);
            // No server yet: one up press is expected to give 19, that is 18 plus the step of 1
            // seen in the connected test.
            Assert.Equal(19f, ola.velMundo);
            servidor.Start();
            Cuadro(new[] { logica });
            // Accepting and closing at once makes the game lose its server.
            servidor.AcceptTcpClient().Close();
            // Frames keep running inside the wait, and Pending turns true once the game's new
            // connection attempt is queued.
            Esperar(() =>
            {
                Cuadro(new[] { logica });
                return servidor.Pending();
            });
            using TcpClient juego = servidor.AcceptTcpClient();
            new StreamWriter(juego.GetStream()) { AutoFlush = true }.Write("40\r\n");
            Esperar(() => logica.VelMundo == 40);
            Terminar(logica);
        }
        finally
        {
            logica.gameObject.SendMessage("OnApplicationQuit");
            servidor.Stop();
        }
    }

    [Fact]
    public void AguaPoneLaClaveYLaLuzEspecular()
    {
        GameObject agua = new GameObject("agua");
        agua.AddComponent<WaterBase>().sharedMaterial = Mat("agua");
        GerstnerDisplace olas = agua.AddComponent<GerstnerDisplace>();
        GameObject sol = new GameObject("sol");
        // With x = 90 the forward formula gives (sin 0 · cos 90, -sin 90, cos 0 · cos 90) = (0,
        // -1, 0), hence the expected y of -1.
        sol.transform.eulerAngles = new Vector3(90, 0, 0);
        agua.AddComponent<SpecularLighting>().specularLight = sol.transform;
        agua.SendMessage("Awake");
        agua.SendMessage("Start");
        Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON"));
        Assert.False(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_OFF"));
        agua.SendMessage("Update");
        Assert.Equal(-1f, agua.GetComponent<WaterBase>().sharedMaterial.GetVector("_WorldLightDir").y, 4);

        // OnDisable is expected to swap the keywords, turning ON off and OFF on.
        agua.SendMessage("OnDisable");
        Assert.False(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON"));
        Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_OFF"));
        olas.OnEnable();
        // With the component disabled, Awake is expected to leave the OFF keyword on.
        olas.enabled = false;
        olas.Awake();
        Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_OFF"));
    }

    [Fact]
    public void LuzEspecularSinLuzNoTocaElMaterial()
    {
        GameObject agua = new GameObject("agua");
        agua.AddComponent<WaterBase>().sharedMaterial = Mat("agua");
        agua.AddComponent<SpecularLighting>();
        agua.SendMessage("Update");
        // With no specularLight nothing is written, so GetVector returns the default zero vector.
        Assert.Equal(0f, agua.GetComponent<WaterBase>().sharedMaterial.GetVector("_WorldLightDir").y);
    }

    [Fact]
    public void MeshContainerDevuelveSusVerticesALaMalla()
    {
        Mesh malla = new Mesh { vertices = new[] { new Vector3(1, 2, 3) }, normals = new[] { new Vector3(0, 1, 0) } };
        MeshContainer contenedor = new MeshContainer(malla);
        // The container edits its own arrays; the mesh gives and stores copies, so it keeps y 2
        // until Update writes the arrays back.
        contenedor.vertices[0].y = 5;
        contenedor.normals[0].z = 1;
        Assert.Equal(2f, malla.vertices[0].y);
        contenedor.Update();
        Assert.Equal(5f, malla.vertices[0].y);
        Assert.Equal(1f, malla.normals[0].z);
    }
}
