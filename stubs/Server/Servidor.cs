// Stand-in for the backend the app talks to (the directory that names a user's server, and that
// server's web API), written from what the scripts send and read; data kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using QRCoder;
using StbImageSharp;
using ZXing;

public class Servidor
{
    public class Usuario
    {
        public string Rut;
        public string Nombre;
        public string Apellido;
        public string Email;
        public string Empresa;
        public string Zona;
        public string Tipo;
        public string Password;

        public bool ShouldSerializePassword()
        {
            return false;
        }
    }

    /// <summary>A visit or an access to a gate, with the fields of the app's Models.Invitaciones.</summary>
    public class Invitacion
    {
        public int Id;
        public string Rut;
        public string Nombre;
        public string Apellido;
        public string Email;
        public string FechaInicio;
        public string FechaF;
        public string HoraI;
        public string HoraF;
        public bool Estado;
        public string Fecha;
        public string Hora;
        public string Sentido;
        public string Propiedad0;
        public string Propiedad1;
        public string Propiedad2;
        public string Propiedad3;
        public bool Lunes;
        public bool Martes;
        public bool Miercoles;
        public bool Jueves;
        public bool Viernes;
        public bool Sabado;
        public bool Domingo;
        [JsonIgnore]
        public string Empresa;
    }

    public class Pregunta
    {
        public int Id;
        public string Email;
        public string Texto;
        public bool? Respuesta;
    }

    readonly HttpListener listener = new HttpListener();
    public readonly List<Usuario> Usuarios;
    public readonly Dictionary<string, Usuario> Tokens = new Dictionary<string, Usuario>();
    public readonly List<Invitacion> Visitas = new List<Invitacion>();
    public readonly List<Invitacion> Accesos = new List<Invitacion>();
    public readonly List<Pregunta> Preguntas = new List<Pregunta>();
    /// <summary>The code mailed to each email that asked to restore its password, until it is used.</summary>
    public readonly Dictionary<string, string> Claves = new Dictionary<string, string>();
    public readonly string BaseUrl;
    int ultimoId;

    public Servidor(int port, string usersFile)
    {
        BaseUrl = "http://127.0.0.1:" + port;
        Usuarios = JsonConvert.DeserializeObject<List<Usuario>>(File.ReadAllText(usersFile));
        listener.Prefixes.Add(BaseUrl + "/");
    }

    public void Start()
    {
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        });
    }

    public void Stop()
    {
        if (listener.IsListening)
        {
            listener.Close();
        }
    }

    /// <summary>Queues a question from the gate for that user; answers its id.</summary>
    public int Notify(string email, string texto)
    {
        lock (this)
        {
            Pregunta p = new Pregunta { Id = ++ultimoId, Email = email, Texto = texto };
            Preguntas.Add(p);
            return p.Id;
        }
    }

    void Answer(HttpListenerContext context)
    {
        MemoryStream body = new MemoryStream();
        context.Request.InputStream.CopyTo(body);
        int status;
        string text;
        lock (this)
        {
            try
            {
                (status, text) = Route(context.Request, body.ToArray());
            }
            catch (Exception e)
            {
                (status, text) = (500, e.Message);
            }
        }
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json; charset=utf-8";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    static string Json(object value)
    {
        return JsonConvert.SerializeObject(value);
    }

    Usuario PorEmail(string email)
    {
        return Usuarios.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
    }

    (int, string) Route(HttpListenerRequest request, byte[] body)
    {
        string path = request.Url.AbsolutePath.TrimEnd('/');
        string method = request.HttpMethod;
        Func<string, string> h = name => request.Headers[name];
        if (path == "/api/GetIP")
        {
            return (200, PorEmail(h("Email")) == null ? "" : BaseUrl);
        }
        if (path == "/Token" && method == "POST")
        {
            var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
            Usuario u = PorEmail(form["username"]);
            if (u == null || u.Password != form["password"] || form["grant_type"] != "password")
            {
                return (400, Json(new { error = "invalid_grant" }));
            }
            string token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24));
            Tokens[token] = u;
            DateTime now = DateTime.UtcNow;
            return (200, Json(new { access_token = token, token_type = "bearer", expires_in = "86399", userName = u.Email, issued = now.ToString("R"), expires = now.AddDays(1).ToString("R") }));
        }
        if (path == "/api/RegistrarImg" && method == "POST")
        {
            return (200, LeerCarnet(request.ContentType, body));
        }
        if (path == "/api/RecuperarContrasena" || path == "/api/ReiniciarContrasena")
        {
            return Contrasena(path, PorEmail(h("Email")), h("Clave"));
        }
        string auth = h("Authorization") ?? "";
        if (!auth.StartsWith("Bearer ") || !Tokens.TryGetValue(auth.Substring(7), out Usuario usuario))
        {
            return (401, Json(new { Message = "Authorization has been denied for this request." }));
        }
        if (path == "/api/ChangePassword")
        {
            return Contrasena(path, usuario, h("Contra"));
        }
        if (path == "/api/Userapi")
        {
            return (200, Json(PorEmail(h("Email"))));
        }
        if (path == "/api/InNotificacion")
        {
            List<Pregunta> pendientes = Preguntas.Where(p => p.Email == h("Email") && p.Respuesta == null).ToList();
            return (200, pendientes.Count == 0 ? "0" : Json(string.Join("|", pendientes.Select(p => p.Id + ";" + p.Texto))));
        }
        if (path.StartsWith("/api/InNotificacion/"))
        {
            Pregunta p = Preguntas.FirstOrDefault(x => "/api/InNotificacion/" + x.Id == path);
            if (p == null)
            {
                return (404, "null");
            }
            p.Respuesta = bool.Parse(h("Data"));
            Console.WriteLine("Answer to question " + p.Id + " (" + p.Texto + ") from " + p.Email + ": " + p.Respuesta);
            return (200, "1");
        }
        if (path == "/api/ActivarOpenGate")
        {
            return AbrirPuerta(PorEmail(h("rut")), h("zona"), h("direccion"));
        }
        if (path == "/api/RealApp")
        {
            return (200, Json(Accesos.Where(a => a.Empresa == h("Empresa")).Reverse()));
        }
        if (path == "/api/Registrarapi" && method == "POST")
        {
            return (200, Json(Registrar(JsonConvert.DeserializeObject<Invitacion>(Encoding.UTF8.GetString(body)), h("Empresa"), Usuarios.FirstOrDefault(u => u.Rut == h("Rut")))));
        }
        if (path == "/api/Visitasapi" && method == "GET")
        {
            string buscar = h("Buscador");
            return (200, Json(Visitas.Where(v => v.Empresa == h("Empresa") && (string.IsNullOrEmpty(buscar)
                || (v.Nombre + " " + v.Apellido + " " + v.Rut).Contains(buscar, StringComparison.OrdinalIgnoreCase)))));
        }
        if (path == "/api/Visitasapi" && method == "DELETE")
        {
            Invitacion v = Visitas.FirstOrDefault(x => x.Rut == h("Rut") && x.Empresa == usuario.Empresa);
            if (v == null)
            {
                return (404, "null");
            }
            Visitas.Remove(v);
            Console.WriteLine("Visit of " + v.Rut + " deleted");
            return (200, "1");
        }
        return (404, Json(new { Message = "No HTTP resource was found that matches the request URI." }));
    }

    /// <summary>A change names the new password; a restore takes the mailed code.</summary>
    (int, string) Contrasena(string path, Usuario u, string dato)
    {
        if (path == "/api/ChangePassword")
        {
            u.Password = dato;
            Console.WriteLine("Password of " + u.Email + " changed");
            return (200, "1");
        }
        if (path == "/api/RecuperarContrasena")
        {
            if (u == null)
            {
                return (200, "0");
            }
            string clave = RandomNumberGenerator.GetInt32(1000, 10000).ToString();
            Claves[u.Email] = clave;
            Console.WriteLine("Mail to " + u.Email + ": your code to restore the password is " + clave);
            return (200, "1");
        }
        if (u == null || !Claves.TryGetValue(u.Email, out string mandada) || mandada != dato)
        {
            return (200, "null");
        }
        Claves.Remove(u.Email);
        u.Password = Convert.ToHexString(RandomNumberGenerator.GetBytes(4)).ToLowerInvariant();
        Console.WriteLine("Mail to " + u.Email + ": your new password is " + u.Password);
        return (200, "1");
    }

    (int, string) AbrirPuerta(Usuario u, string zona, string direccion)
    {
        if (u == null || !u.Zona.Split(';').Any(z => z.Split('-')[0] == zona))
        {
            return (404, "null");
        }
        bool salida = direccion == "1";
        DateTime now = DateTime.Now;
        Accesos.Add(new Invitacion
        {
            Id = ++ultimoId, Rut = u.Rut, Nombre = u.Nombre, Apellido = u.Apellido, Email = u.Email, Empresa = u.Empresa,
            Fecha = now.ToString("dd/MM/yyyy"), Hora = now.ToString("HH:mm"), Propiedad1 = zona, Sentido = salida ? "true" : "false"
        });
        Console.WriteLine("Gate " + zona + " opened: " + (salida ? "out" : "in") + " for " + u.Email);
        return (200, "1");
    }

    /// <summary>Stores a visit registered in the app; answers the base64 PNG of its QR code, or "1".</summary>
    string Registrar(Invitacion v, string empresa, Usuario quien)
    {
        if (v == null || string.IsNullOrEmpty(v.Rut) || string.IsNullOrEmpty(v.Nombre))
        {
            return "1";
        }
        // Propiedad0 comes as "dd/MM/yy-dd/MM/yy,HH:mm-HH:mm".
        string[] rango = (v.Propiedad0 ?? "").Split(',');
        string[] horas = rango.Length > 1 ? rango[1].Split('-') : new[] { "00:00", "23:59" };
        v.Id = ++ultimoId;
        v.Empresa = empresa;
        v.Propiedad1 = rango[0];
        string[] fechas = rango[0].Split('-');
        v.FechaInicio = fechas[0];
        v.FechaF = fechas[fechas.Length - 1];
        v.HoraI = int.Parse(horas[0].Split(':')[0]).ToString();
        v.HoraF = int.Parse(horas[horas.Length - 1].Split(':')[0]).ToString();
        v.Propiedad0 = quien == null ? "" : quien.Nombre + " " + quien.Apellido;
        using (QRCodeGenerator generator = new QRCodeGenerator())
        {
            v.Propiedad3 = Convert.ToBase64String(new PngByteQRCode(generator.CreateQrCode(v.Id + ";" + v.Rut + ";" + v.Nombre, QRCodeGenerator.ECCLevel.M)).GetGraphic(10));
        }
        Visitas.Add(v);
        Console.WriteLine("Visit " + v.Id + " of " + v.Rut + " registered for " + empresa + ", zones " + v.Propiedad2);
        return v.Propiedad3;
    }

    /// <summary>
    /// Reading an ID card's text is what no served package does: this reads the QR code in the
    /// picture instead, "rut;nombre;apellido", and stores a visit for today, all days.
    /// </summary>
    string LeerCarnet(string contentType, byte[] body)
    {
        ByteArrayContent content = new ByteArrayContent(body);
        content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
        HttpContent part = content.ReadAsMultipartAsync().Result.Contents.FirstOrDefault();
        string texto = null;
        try
        {
            ImageResult image = ImageResult.FromMemory(part.ReadAsByteArrayAsync().Result, ColorComponents.RedGreenBlueAlpha);
            BarcodeReaderGeneric reader = new BarcodeReaderGeneric();
            reader.Options.TryHarder = true;
            texto = reader.Decode(new RGBLuminanceSource(image.Data, image.Width, image.Height, RGBLuminanceSource.BitmapFormat.RGBA32))?.Text;
        }
        catch (Exception e)
        {
            Console.WriteLine("Picture not read: " + e.GetType().Name + " " + e.Message.Trim());
        }
        string[] datos = (texto ?? "").Split(';');
        if (datos.Length != 3)
        {
            return "1";
        }
        string hoy = DateTime.Now.ToString("dd/MM/yy");
        Visitas.Add(new Invitacion
        {
            Id = ++ultimoId, Rut = datos[0], Nombre = datos[1], Apellido = datos[2], Email = "-", Empresa = part.Headers.ContentDisposition.Name.Trim('"'),
            FechaInicio = hoy, FechaF = hoy, Propiedad1 = hoy + "-" + hoy, HoraI = "0", HoraF = "23", Estado = true,
            Lunes = true, Martes = true, Miercoles = true, Jueves = true, Viernes = true, Sabado = true, Domingo = true
        });
        Console.WriteLine("ID picture read: " + texto);
        return Json(texto);
    }
}
