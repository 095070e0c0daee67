using System;
using System.Collections.Generic;
using System.Linq;
using ShapeRW;
using System.IO;
using System.Drawing;

namespace ShapeRW
{
    /// <summary>
    /// One shape record. Only the field that matches tipo is filled, and the others stay null.
    /// </summary>
    public class Layer
    {
        public int order;
        public bounding BoudingBox;
        public Shape_Tipo tipo = Shape_Tipo.Null;
        // Puede contener cualquiera de estos campos en función del tipo
        public Point_ punto;
        public Polygon_ poligono;
        public PolygonZ poligonoZ;
        public PolyLine_ plinea;
        public PolyLineZ_ plineaZ;
        public System.Drawing.PointF Centroide;

        /// <summary>
        /// El constructor se encarga de los layers,
        /// y se encarga de descargar los puntos o zonas poligonales correspondientes
        /// </summary>
        /// <param name="order"></param>
        /// <param name="data"></param>
        public Layer(int order, int tipo, List<Byte> data)
        {
            //estos bytes son del tipo registro
            this.order = order;

            // The length is read little-endian from the first four bytes of data.
            byte[] temp_bytes = data.GetRange(0,4).ToArray();
            // bytes del 0-3 nros de orden ascendente

            int temp_length = BitWorker.ToInt32(data.ToArray(), 0, orden.Little);
            //bytes de 4-7 en directo pasa a ser el contenido dado su longitud de palabras;

            byte[] contenido_bytes = new byte[100]; // capacidad cabecera;

            this.tipo = (Shape_Tipo)tipo; //los bytes de la cabecera  del contenido picamos el tipo
            
            //quitamos la cabecera pròpia de la lectura de este layer trabajado como objeto
            data.RemoveRange(0, 4); //bytes 8 -11  tipo de forma ej. point

            double bound_xmin;
            double bound_ymin;
            double bound_xmax;
            double bound_ymax;
            int numParts;
            int numPoints;
            int bytes;
            int m_bytes;
            
            switch (this.tipo)
            {
                // A point has no bounds block: 16 bytes of X and Y, and the box collapses to that
                // single point.
                case Shape_Tipo.Point:

                    contenido_bytes = data.GetRange(0, 16).ToArray();

                    double X = BitWorker.ToDouble(contenido_bytes, 0, orden.Little);
                    //bytes 0-7
                    double Y = BitWorker.ToDouble(contenido_bytes, 8, orden.Little);
                    //bytes 8-15

                    //creamos un punto unitario con las coordenadas recien calculadas
                    this.punto = new Point_(X, Y);

                    this.Centroide = new PointF((float)this.punto.X,(float)this.punto.Y);
                    this.BoudingBox = new bounding(punto.X,punto.X,punto.Y,punto.Y);

                    break;
                case Shape_Tipo.Polygon:

                    // Copies 40 bytes (4 bounds doubles plus 2 counts) and then removes them, so
                    // data starts at the parts array when it reaches Polygon_.
                    contenido_bytes = data.GetRange(0, 40).ToArray();
                    //lee los bytes que certifican el contenido y lo pasa a cadenas y parámetros comprensibles
                    data.RemoveRange(0, 40);
                    bound_xmin = BitWorker.ToDouble(contenido_bytes, 0, orden.Little);      //bytes  12-19 limites
                    bound_ymin = BitWorker.ToDouble(contenido_bytes, 8, orden.Little);      //bytes  20-27
                    bound_xmax = BitWorker.ToDouble(contenido_bytes, 16, orden.Little);     //bytes  28-35
                    bound_ymax = BitWorker.ToDouble(contenido_bytes, 24, orden.Little);     //bytes  36-43
                    numParts = BitWorker.ToInt32(contenido_bytes, 32, orden.Little);        //bytes  44-47
                    numPoints = BitWorker.ToInt32(contenido_bytes, 36, orden.Little);       //bytes  48-51

                    // Both sizes scale with numParts: for example, 3 parts give 12 and 60.
                    bytes =  numParts*4;
                    m_bytes = numParts*20;

                    // Checks the counts before the list is handed on: 2 parts and 10 points need 8
                    // + 160 = 168 bytes.
                    ComprobarTamanos(numParts, numPoints, data.Count);
                    this.poligono = new Polygon_(bound_xmin, bound_xmax, bound_ymin, bound_ymax, numParts, numPoints, bytes, m_bytes, data);
                    this.Centroide = new PointF((float)this.poligono.centroide.X, (float)this.poligono.centroide.Y);
                    this.BoudingBox = this.poligono.full;
                    break;
                case Shape_Tipo.PolyLine:
                    contenido_bytes = data.GetRange(0, 40).ToArray();
                    //lee los bytes que certifican el contenido y lo pasa a cadenas y parámetros comprensibles
                    data.RemoveRange(0, 40);
                    bound_xmin = BitWorker.ToDouble(contenido_bytes, 0, orden.Little);      //bytes  12-19 limites
                    bound_ymin = BitWorker.ToDouble(contenido_bytes, 8, orden.Little);      //bytes  20-27
                    bound_xmax = BitWorker.ToDouble(contenido_bytes, 16, orden.Little);     //bytes  28-35
                    bound_ymax = BitWorker.ToDouble(contenido_bytes, 24, orden.Little);     //bytes  36-43
                    numParts = BitWorker.ToInt32(contenido_bytes, 32, orden.Little);        //bytes  44-47
                    numPoints = BitWorker.ToInt32(contenido_bytes, 36, orden.Little);       //bytes  48-51

                    bytes = numParts *4;
                    m_bytes = numParts*20;

                    ComprobarTamanos(numParts, numPoints, data.Count);
                    this.plinea = new PolyLine_(bound_xmin, bound_xmax, bound_ymin, bound_ymax, numParts, numPoints, bytes, m_bytes, data);
                    this.Centroide = new PointF((float)this.plinea.centroide.X, (float)this.plinea.centroide.Y);
                    this.BoudingBox = this.plinea.full;
                    break;
                    
                case Shape_Tipo.PolygonZ:
                    contenido_bytes = data.GetRange(0, 40).ToArray();
                    //lee los bytes que certifican el contenido y lo pasa a cadenas y parámetros comprensibles
                    data.RemoveRange(0, 40);
                    bound_xmin = BitWorker.ToDouble(contenido_bytes, 0, orden.Little);      //bytes  12-19 limites
                    bound_ymin = BitWorker.ToDouble(contenido_bytes, 8, orden.Little);      //bytes  20-27
                    bound_xmax = BitWorker.ToDouble(contenido_bytes, 16, orden.Little);     //bytes  28-35
                    bound_ymax = BitWorker.ToDouble(contenido_bytes, 24, orden.Little);     //bytes  36-43
                    numParts = BitWorker.ToInt32(contenido_bytes, 32, orden.Little);        //bytes  44-47
                    numPoints = BitWorker.ToInt32(contenido_bytes, 36, orden.Little);       //bytes  48-51

                    bytes = numParts*4;
                    m_bytes = numParts * 20;
                    ComprobarTamanos(numParts, numPoints, data.Count);
                    this.poligonoZ = new PolygonZ(bound_xmin, bound_xmax, bound_ymin, bound_ymax, numParts, numPoints, bytes, m_bytes, data);

                    this.Centroide = new PointF((float)this.poligonoZ.centroide.X, (float)this.poligonoZ.centroide.Y);
                    this.BoudingBox = this.poligonoZ.full;
                    break;

                case Shape_Tipo.PolyLineZ:
                    // PolyLineZ_ reads its own bounds and counts from the list, so no size check
                    // runs here.
                    this.plineaZ = new PolyLineZ_(data);
                    this.Centroide = new PointF((float)this.plineaZ.centroide.X, (float)this.plineaZ.centroide.Y);
                    this.BoudingBox = this.plineaZ.full;
                    break;

                // Unknown types leave every shape field null and Centroide at (0,0).
                default:
                    break;
            }


        }

         /// <summary>
         /// Same decoding as the list constructor, but reading from the stream's current position.
         /// It advances fs, so the caller must place fs at the start of the shape content. order is
         /// stored from posicion, and the order argument is ignored.
         /// </summary>
         public Layer(int order,int tipo,FileStream fs,int posicion)
        {
            this.order = posicion;

           //los bytes de la cabecera  del contenido picamos el tipo
            this.tipo = (Shape_Tipo)tipo; 

            byte[] contenido_bytes = new byte[100]; // capacidad cabecera;
            
            double bound_xmin;
            double bound_ymin;
            double bound_xmax;
            double bound_ymax;
            int numParts;
            int numPoints;
            
            int bytes;
            int m_bytes;            

            switch (this.tipo)
            {
                case Shape_Tipo.Point:

                    // The return value of Read is not checked, so a short read leaves zeros in the
                    // buffer.
                    fs.Read(contenido_bytes, 0, 16);

                    double X = BitWorker.ToDouble(contenido_bytes, 0, orden.Little);  //bytes 0-7
                    double Y = BitWorker.ToDouble(contenido_bytes, 8, orden.Little); //bytes 8-15

                    //creamos un punto unitario con las coordenadas recien calculadas
                    this.punto = new Point_(X, Y);

                    this.Centroide = new PointF((float)this.punto.X, (float)this.punto.Y);
                    this.BoudingBox = new bounding(punto.X, punto.X, punto.Y, punto.Y);

                    break;
                case Shape_Tipo.Polygon:

                    fs.Read(contenido_bytes, 0, 40);
                    //lee los bytes que certifican el contenido y lo pasa a cadenas y parámetros comprensibles

                    bound_xmin = BitWorker.ToDouble(contenido_bytes, 0, orden.Little);      //bytes  12-19 limites
                    bound_ymin = BitWorker.ToDouble(contenido_bytes, 8, orden.Little);      //bytes  20-27
                    bound_xmax = BitWorker.ToDouble(contenido_bytes, 16, orden.Little);     //bytes  28-35
                    bound_ymax = BitWorker.ToDouble(contenido_bytes, 24, orden.Little);     //bytes  36-43
                    numParts = BitWorker.ToInt32(contenido_bytes, 32, orden.Little);        //bytes  44-47
                    numPoints = BitWorker.ToInt32(contenido_bytes, 36, orden.Little);       //bytes  48-51

                    bytes = numParts * 4;
                    m_bytes = numParts * 20;

                    // Counts are checked against the bytes left in the stream after the 40-byte
                    // block has been read.
                    ComprobarTamanos(numParts, numPoints, fs.Length - fs.Position);
                    this.poligono = new Polygon_(bound_xmin, bound_xmax, bound_ymin, bound_ymax, numParts, numPoints, bytes, m_bytes, fs);
                    this.Centroide = new PointF((float)this.poligono.centroide.X, (float)this.poligono.centroide.Y);
                    this.BoudingBox = this.poligono.full;
                    break;
                case Shape_Tipo.PolyLine:
                    fs.Read(contenido_bytes, 0, 40);
                    //lee los bytes que certifican el contenido y lo pasa a cadenas y parámetros comprensibles

                    bound_xmin = BitWorker.ToDouble(contenido_bytes, 0, orden.Little);      //bytes  12-19 limites
                    bound_ymin = BitWorker.ToDouble(contenido_bytes, 8, orden.Little);      //bytes  20-27
                    bound_xmax = BitWorker.ToDouble(contenido_bytes, 16, orden.Little);     //bytes  28-35
                    bound_ymax = BitWorker.ToDouble(contenido_bytes, 24, orden.Little);     //bytes  36-43
                    numParts = BitWorker.ToInt32(contenido_bytes, 32, orden.Little);        //bytes  44-47
                    numPoints = BitWorker.ToInt32(contenido_bytes, 36, orden.Little);       //bytes  48-51

                    bytes = numParts * 4;
                    m_bytes = numParts * 20;

                    ComprobarTamanos(numParts, numPoints, fs.Length - fs.Position);
                    this.plinea = new PolyLine_(bound_xmin, bound_xmax, bound_ymin, bound_ymax, numParts, numPoints, bytes, m_bytes, fs);
                    this.Centroide = new PointF((float)this.plinea.centroide.X, (float)this.plinea.centroide.Y);
                    this.BoudingBox = this.plinea.full;
                    break;

                case Shape_Tipo.PolygonZ:

                    fs.Read(contenido_bytes, 0, 40);
                    //lee los bytes que certifican el contenido y lo pasa a cadenas y parámetros comprensibles

                    bound_xmin = BitWorker.ToDouble(contenido_bytes, 0, orden.Little);      //bytes  12-19 limites
                    bound_ymin = BitWorker.ToDouble(contenido_bytes, 8, orden.Little);      //bytes  20-27
                    bound_xmax = BitWorker.ToDouble(contenido_bytes, 16, orden.Little);     //bytes  28-35
                    bound_ymax = BitWorker.ToDouble(contenido_bytes, 24, orden.Little);     //bytes  36-43
                    numParts = BitWorker.ToInt32(contenido_bytes, 32, orden.Little);        //bytes  44-47
                    numPoints = BitWorker.ToInt32(contenido_bytes, 36, orden.Little);       //bytes  48-51

                    bytes = numParts*4;
                    m_bytes = numParts * 20;

                    ComprobarTamanos(numParts, numPoints, fs.Length - fs.Position);
                    this.poligonoZ = new PolygonZ(bound_xmin, bound_xmax, bound_ymin, bound_ymax, numParts, numPoints, bytes, m_bytes, fs);

                    this.Centroide = new PointF((float)this.poligonoZ.centroide.X, (float)this.poligonoZ.centroide.Y);
                    this.BoudingBox = this.poligonoZ.full;
                    break;

                case Shape_Tipo.PolyLineZ:
                    // PolyLineZ_ reads its own content from the stream, so no size check runs
                    // here.
                    this.plineaZ = new PolyLineZ_(fs);
                    this.Centroide = new PointF((float)this.plineaZ.centroide.X, (float)this.plineaZ.centroide.Y);
                    this.BoudingBox = this.plineaZ.full;
                    break;



                default:
                    break;
            }
            
            
        }
        
        /// <summary>
        /// Crea un layer a partir de un único punto
        /// </summary>
        /// <param name="tipo"></param>
        /// <param name="punto"></param>
        public Layer(Shape_Tipo tipo, System.Drawing.PointF punto)
        {
            this.tipo=tipo;
            if (this.tipo==Shape_Tipo.Point)
                this.punto = new Point_(punto.X, punto.Y);
        }
        
        /// <summary>
        /// Crea una forma de objeto a partir de un tipo y un centroide extraido de una array meramente
        /// de grupos pares e impares como es la estandarización de cualquier ArrayPF
        /// </summary>
        /// <param name="tipo"></param>
        /// <param name="centroide"></param>
        /// <param name="bound"></param>
        /// <param name="indexs"></param>
        public Layer(Shape_Tipo tipo, System.Drawing.PointF[] centroide, bounding bound, int[] indexs)
        {
            this.tipo=tipo;
            this.Centroide = centroide[0];
            if (this.tipo == Shape_Tipo.PolyLine)
                this.plinea = new PolyLine_(bound, indexs, centroide);
            if (this.tipo == Shape_Tipo.Polygon)
                this.poligono = new Polygon_(bound, indexs, centroide);
        }

        /// <summary>
        /// Needs a non-empty array, and only Polygon builds geometry. BoudingBox is left unset.
        /// </summary>
        public Layer(Shape_Tipo tipo, System.Drawing.PointF[] centroide)
        {
            this.tipo = tipo;
            this.Centroide = centroide[0];
            if (this.tipo == Shape_Tipo.Polygon)
                this.poligono = new Polygon_(centroide);
        }

        /// <summary>
        /// Comprueba que el número de partes y de puntos cabe en los bytes que quedan por leer
        /// </summary>
        private static void ComprobarTamanos(int numParts, int numPoints, long disponibles)
        {
            if (numParts < 0 || numPoints < 0 || numParts * 4L + numPoints * 16L > disponibles)
                throw new InvalidDataException("Número de partes o puntos fuera de rango");
        }
    }
}
