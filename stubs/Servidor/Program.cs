// Sustituto del servidor de velocidad, no el servidor real: escucha en 127.0.0.1:5000, muestra
// cada linea que envia el juego (la direccion del ciclista) y le envia cada linea escrita (una velocidad).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

TcpListener servidor = new TcpListener(IPAddress.Loopback, 5000);
servidor.Start();
Console.WriteLine("esperando el juego en 127.0.0.1:5000");
using TcpClient juego = servidor.AcceptTcpClient();
Console.WriteLine("juego conectado");

StreamReader lector = new StreamReader(juego.GetStream());
new Thread(() =>
{
    string direccion;
    while ((direccion = lector.ReadLine()) != null)
        Console.WriteLine("direccion: " + direccion);
    Console.WriteLine("juego desconectado");
}) { IsBackground = true }.Start();

StreamWriter escritor = new StreamWriter(juego.GetStream()) { AutoFlush = true };
string velocidad;
while ((velocidad = Console.ReadLine()) != null)
    escritor.Write(velocidad + "\r\n");
