namespace MathLib
{
/// <summary>
/// Esta clase contiene una fecha y su dato asociado
/// </summary>
public class FechaDato
{
public double Fecha;
public double Dato;

public FechaDato (double aFecha, double aDato)
{
Fecha = aFecha;
Dato= aDato;
}
}
}
