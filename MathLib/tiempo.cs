using System;

namespace MathLib
{
    /// 
    /// maneja todo lo relacionado con la fecha y la hora
    /// 
    public static class tiempo
    {

        /// <summary>
        /// permite convertir un valor en horas a una formato comprendido por HH:MM
        /// </summary>
        /// <param name="Horas">
        /// valor de entrada en horas
        /// </param>
        /// <returns>
        /// retorna la cadena con el formato HH:MM base de la conversion a HH:MM
        /// </returns>
        public static string HorasAHHMM(double Horas)
        {
            int Hora = (int)Math.Truncate(Horas);
            int Minutos = (int)Math.Round((Horas - Hora) * 60, 2);

            if (Minutos == 60)
            {
                Hora += 1;
                Minutos = 0;
            }

            string H = Convert.ToString(Hora);
            string M = Convert.ToString(Minutos);

            if (M.Length < 2)
            {
                M = "0" + M;
            }

            return H + ":" + M;
        }

        /// <summary>
        /// permite obtener el nombre de la fecha seleecionada
        /// </summary>
        /// <returns>
        /// retorna una cadena con el nombre del mes en base a el mes requerido
        /// </returns>
        public static string GetMes(int Mes)
        {
            string NombreMes = "";

            if (Mes == 1)
            {
                NombreMes = "Enero";
            }

            if (Mes == 2)
            {
                NombreMes = "Febrero";
            }

            if (Mes == 3)
            {
                NombreMes = "Marzo";
            }

            if (Mes == 4)
            {
                NombreMes = "Abril";
            }

            if (Mes == 5)
            {
                NombreMes = "Mayo";
            }

            if (Mes == 6)
            {
                NombreMes = "Junio";
            }

            if (Mes == 7)
            {
                NombreMes = "Julio";
            }

            if (Mes == 8)
            {
                NombreMes = "Agosto";
            }

            if (Mes == 9)
            {
                NombreMes = "Septiembre";
            }

            if (Mes == 10)
            {
                NombreMes = "Octubre";
            }

            if (Mes == 11)
            {
                NombreMes = "Noviembre";
            }

            if (Mes == 12)
            {
                NombreMes = "Diciembre";
            }

            return NombreMes;
        }

        private static bool IsLeapYear(int year)
        {
            return DateTime.IsLeapYear(year);
        }
    }
}
