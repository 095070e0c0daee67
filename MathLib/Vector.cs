using System;
namespace MathLib
{
    /// <summary>
    /// proporciona las diferentes operaciones que un vector maneja comunmente
    /// </summary>
    public class Vector
    {
        public double x, y, z, w;

        public Vector()
        {
            x = 0;
            y = 0;
            z = 0;
            w = 1;
        }
        /// <summary>
        /// crea un vector de las mismas coordenadas que el vector ya establecido
        /// </summary>
        /// <param name="A">
        /// seta el un objeto vector con las mismas coordenadas del nuevo vector fabrica
        /// </param>
        public Vector(Vector A)
        {
            x = A.x;
            y = A.y;
            z = A.z;
            w = A.w;
        }

        /// <summary>
        /// crea un vector nuevo con coordenadas x, y, z desde posición x = [0,0,0]
        /// </summary>
        /// <param name="x">
        /// coordenada x requerida por el vector
        /// </param>
        /// <param name="y">
        /// coordenada y requerida por el vector
        /// </param>
        /// <param name="z">
        /// coordenada z requerida por el vector
        /// </param>

        public Vector(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            w = 1;
        }

        /// <summary>
        /// crea un vector nuevo con coordenadas x, y, z, w desde el origen  x = {0,0,0}, w es la profundidad de una dimension creada, antes de la 3D;
        /// </summary>
        /// <param name="x">
        /// coordenada x requerida por el vector
        /// </param>
        /// <param name="y">
        /// coordenada y requerida por el vector
        /// </param>
        /// <param name="z">
        /// coordenada z requerida por el vector
        /// </param>
        /// <param name="w">
        /// coordenada variable para extender el vector a una matriz de proyección
        /// </param>
        public Vector(double x, double y, double z, double w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        /// <summary>
        /// 	 clona el objeto actual y crea uno nuevo basado en los mismos datos
        /// </summary>
        /// <returns>
        /// retorna el objeto clone de tipo Vector
        /// </returns>
        public object Clone()
        {
            object Clon = new Vector(x, y, z, w);
            return Clon;
        }

        /// <summary>
        /// determina si el objeto proporcionado tiene los mismos valores que el objeto actual
        /// </summary>
        /// <param name="obj">
        /// objeto requerido para proporcionar su objeto igual al actual
        /// </param>
        /// <returns>
        /// true si es igual, false si es falso
        /// </returns>
        public override bool Equals(object obj)
        {
            if ((obj is Vector) && (((Vector)(obj)).x == x) && (((Vector)(obj)).y == y) && ((((Vector)(obj)).z == z) && (((Vector)(obj)).w == w)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// operador de adición de dos vectores, en matemática simple.
        /// </summary>
        /// <param name="A">
        /// vector units
        /// </param>
        /// <param name="B">
        /// vector units
        /// </param>
        /// <returns>
        /// retorna un vector de los dos anteriores, de tipo Vector
        /// </returns>
        public static Vector operator +(Vector A, Vector B)
        {
            Vector R = new Vector(A.x + B.x, A.y + B.y, A.z + B.z, A.w);
            return R;
        }

        /// <summary>
        /// operador de substracción de dos vectores
        /// </summary>
        /// <param name="A">
        /// vector units
        /// </param>
        /// <param name="B">
        /// vector units
        /// </param>
        /// <returns>
        /// retorna un vector de los dos anteriores
        /// </returns>
        public static Vector operator -(Vector A, Vector B)
        {
            Vector R = new Vector(A.x - B.x, A.y - B.y, A.z - B.z, A.w);
            return R;
        }

        /// <summary>
        /// operador de multiplicación de dos vectores
        /// </summary>
        /// <param name="A">
        /// vector units
        /// </param>
        /// <param name="B">
        /// vector units
        /// </param>
        /// <returns>
        /// retorna un valor numérico Double
        /// </returns>
        public static double operator *(Vector A, Vector B)
        {
            double R = A.x * B.x + A.y * B.y + A.z * B.z;
            return R;
        }

        /// <summary>
        /// opererador de multiplicación de un valor numérico por un vector
        /// </summary>
        /// <param name="a">
        /// valor numérico Double
        /// </param>
        /// <param name="b">
        /// vector unit
        /// </param>
        /// <returns>
        /// retorna un vector multiplicado por el valor númerico indicado
        /// </returns>
        public static Vector operator *(double a, Vector b)
        {
            Vector R = new Vector(a * b.x, a * b.y, a * b.z, b.w);
            return R;
        }

        /// <summary>
        /// opererador de producto cruz de dos vectores
        /// </summary>
        /// <param name="a">
        /// vector unit
        /// </param>
        /// <param name="b">
        /// vector unit
        /// </param>
        /// <returns>
        /// retorna un vector, producto cruz de dos vectores
        /// </returns>
        public static Vector operator ^(Vector a, Vector b)
        {
            Vector R = new Vector();
            R.x = (a.y * b.z - a.z * b.y);
            R.y = (a.z * b.x - a.x * b.z);
            R.z = (a.x * b.y - a.y * b.x);
            R.w = a.w;
            return R;
        }

        /// <summary>
        /// operador de multiplicación de dos vectores, para códigos personalizados
        /// </summary>
        /// <param name="a">
        /// vector unit
        /// </param>
        /// <param name="b">
        /// vector unit
        /// </param>
        /// <returns>
        /// retorna un vector, producto de la multiplicación usual de dos vectores
        /// </returns>
        public static Vector operator %(Vector a, Vector b)
        {
            Vector R = new Vector();
            R.x = a.x * b.x;
            R.y = a.y * b.y;
            R.z = a.z * b.z;
            R.w = a.w * b.w;
            return R;
        }

        /// <summary>
        /// operador de multiplicación de un vector por un escalar determinado
        /// </summary>
        /// <param name="a">
        /// vector unit
        /// </param>
        /// <param name="b">
        /// valor numérico positivo, polarizado o negativo
        /// </param>
        /// <returns>
        /// retorna un valor de tipo vector, de un escalar multiplicado por un vector
        /// </returns>
        public static Vector operator *(Vector a, double b)
        {
            Vector R = new Vector(b * a.x, b * a.y, b * a.z, a.w);
            return R;
        }

        /// <summary>
        /// operador de división de un vector cualesquier por un escalar polarizado
        /// </summary>
        /// <param name="a">
        /// vector unit
        /// </param>
        /// <param name="b">
        /// escalar, polarizado
        /// </param>
        /// <returns>
        /// retorna un vector, del mismo tipo del anterior vector pero con la reducción del escalar
        /// </returns>
        public static Vector operator /(Vector a, double b)
        {
            Vector R = new Vector(a.x / b, a.y / b, a.z / b, a.w);
            return R;
        }

        /// <summary>
        /// operador unario que pone como negativo un vector determinado
        /// </summary>
        /// <param name="v">
        /// vector unit
        /// </param>
        /// <returns>
        /// retorna el mismo vector como negativo, para operaciones de dobles flecha y de resta de vectores
        /// </returns>
        public static Vector operator -(Vector v)
        {
            Vector R = new Vector(-v.x, -v.y, -v.z, v.w);
            return R;
        }

        /// <summary>
        /// operador unario positivo de un vector determinado
        /// </summary>
        /// <param name="v">
        /// vector unit
        /// </param>
        /// <returns>
        /// retorna el mismo vector sin cambios
        /// </returns>
        public static Vector operator +(Vector v)
        {
            Vector R = v;
            return R;
        }

        /// <summary>
        /// 	 permite obtener la magnitud de un vector
        /// </summary>
        /// <returns>
        /// retorna el valor de la magnitud del vector en Double
        /// </returns>
        public double norm()
        {
            double R = Math.Sqrt(x * x + y * y + z * z);
            return R;
        }




        /// <summary>
        /// 	 simplifica un vector en una escala de 1 como magnitud máxima
        /// </summary>
        public void normalize()
        {
            double r = this.norm();
            if (r == 0) return;
            x = x / r;
            y = y / r;
            z = z / r;
        }

        /// <summary>
        /// permite obtener la propiedad de reflexión de un vector en base a un plano determinado, para rayos de luz por ejemplo
        /// </summary>
        /// <param name="A">
        /// vector unit
        /// </param>
        /// <param name="B">
        /// vector unit. Comunmente la normal de la reflexión
        /// </param>
        /// <returns>
        /// retorna un vector de salida, como vector de reflexión del anterior vector respecto de un plano
        /// </returns>
        public static Vector reflect(Vector A, Vector B)
        {
            Vector R = 2 * (A * B) * B - A;
            return R;

        }

        /// <summary>
        /// 	 permite obtener la propiedad de transmisión de una luz incidente a un medio respecto y que además tiene atributos como el Índice de Refracción de un cuerpo
        /// </summary>
        /// <param name="A">
        /// vector unit de tipo velocidad, que puede ser imagen de la velocidad de la luz en el espacio o en un medio
        /// </param>
        /// <param name="B">
        /// normalización de una recta en el espacio
        /// </param>
        /// <param name="IndiceRefraccionMedio1">
        /// valor numérico en Double, valores mayores a cero
        /// </param>
        /// <param name="IndiceRefraccionMedio2">
        /// valor numérico en Double, valores mayores a cero
        /// </param>
        /// <returns>
        /// retorna un vector de tipo transmisión, una propiedad del vector velocidad respecto de la luz de un medio a otro
        /// </returns>
        public static Vector transmit(Vector A, Vector B, double IndiceRefraccionMedio1, double IndiceRefraccionMedio2)
        {
            A = (Vector)A.Clone();
            B = (Vector)B.Clone();
            double r;
            Vector transmitido;

            A.normalize();
            B.normalize();
            if (B * A > 0)
            {
                B = -B;
                r = IndiceRefraccionMedio1;
                IndiceRefraccionMedio1 = IndiceRefraccionMedio2;
                IndiceRefraccionMedio2 = r;
            }

            r = IndiceRefraccionMedio1 / IndiceRefraccionMedio2;
            var n = -(A * B) * r;
            double discriminante;
            discriminante = 1 + (n - r) * (n + r);
            if (discriminante < 0)
            {
                return reflect(-A, B);
            }
            discriminante = Math.Sqrt(discriminante);
            transmitido = r * A + (n - discriminante) * B;
            transmitido.normalize();
            return transmitido;
        }
        /// <summary>
        /// 	almacena la información de los escalares xyzw del vector en curso
        /// </summary>
        /// <returns>
        /// retorna una cadena de texto que muestra la información de los escalares del vector en curso
        /// </returns>
        public override string ToString()
        {
            string C = string.Format("{0,6:0.00} {1,6:0.00} {2,6:0.00} {3,6:0.00}",
                x, y, z, w);
            return C;
        }

    }



}
