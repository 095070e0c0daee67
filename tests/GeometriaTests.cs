using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using MathLib.Geometria;
using Xunit;

namespace Climatologia.Tests
{
    public class GeometriaTests
    {
        static bool Llama(Poligono p, string metodo, DPunto v)
        {
            return (bool)typeof(Poligono).GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(p, new object[] { v });
        }

        [Fact]
        public void PoligonoVerticesConvexosYOrejas()
        {
            // Cuadrado antihorario: todos sus vértices son convexos y cada uno es una oreja
            var c = new List<DPunto> { new DPunto(0, 0), new DPunto(2, 0), new DPunto(2, 2), new DPunto(0, 2) };
            var cuadro = new Poligono(c);
            Assert.True(Llama(cuadro, "EsConvexo", c[0]));
            Assert.True(Llama(cuadro, "EsConvexo", c[3]));
            Assert.True(Llama(cuadro, "Add", c[1]));
            Assert.True(Llama(cuadro, "Add", c[0]));
            // (0,0),(4,0),(4,4),(0,4),(3,1): el último vértice es reflejo y queda dentro del triángulo (0,0),(4,0),(4,4)
            var f = new List<DPunto> { new DPunto(0, 0), new DPunto(4, 0), new DPunto(4, 4), new DPunto(0, 4), new DPunto(3, 1) };
            var figura = new Poligono(f);
            Assert.False(Llama(figura, "EsConvexo", f[4]));
            Assert.True(Llama(figura, "EsConvexo", f[1]));
            Assert.False(Llama(figura, "Add", f[1]));
        }

        [Fact]
        public void AreaConSignoDelAnillo()
        {
            // Rectángulo 2x1 antihorario con un vértice a media arista al inicio: -2
            var x = new List<double> { 0, 1, 2, 2, 0 };
            var y = new List<double> { 0, 0, 0, 1, 1 };
            Assert.Equal(-2, Poligonos.GetArea(x, y), 6);
            Assert.Equal(5, x.Count);
            Assert.Equal(5, y.Count);
            // Antihorario con el vértice 1 reflejo: 2x2 menos el triángulo (0,0),(1,1),(2,0) = 3
            Assert.Equal(-3, Poligonos.GetArea(new List<double> { 0, 1, 2, 2, 0 }, new List<double> { 0, 1, 0, 2, 2 }), 6);
            // Abanico de un anillo abierto: el cuadrado 2x2 da 4
            Assert.Equal(4, Poligonos.GetArea2(new List<double> { 0, 2, 2, 0 }, new List<double> { 0, 0, 2, 2 }), 6);
        }

        [Fact]
        public void RectasDePendientesOpuestas()
        {
            // y = x y y = 1 - x no son paralelas: se cortan en (0.5, 0.5)
            var l1 = new DLinea(new DPunto(0, 0), new DPunto(1, 1));
            var l2 = new DLinea(new DPunto(0, 1), new DPunto(1, 0));
            Assert.False(l1.IsParalela(l2));
            PointF p = l1.PInterseccion(l2);
            Assert.Equal(0.5, p.X, 5);
            Assert.Equal(0.5, p.Y, 5);
        }

        [Fact]
        public void CopiasYComparaciones()
        {
            var a = new DPunto(1, 2);
            DPunto b = a.Clone();
            b.X = 5;
            Assert.Equal(1, a.X);
            var v = new MathLib.Vector(1, 2, 3);
            Assert.False(v.Equals(null));
            Assert.False(v.Equals("1 2 3"));
            Assert.True(v.Equals(new MathLib.Vector(1, 2, 3)));
        }
    }
}
