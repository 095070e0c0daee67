/*
 * Two-way choice of data origin: local or online.
 */
namespace basesclimatologicas
{
    public enum FuenteDatos
    {
        Local,
        Online
    }
}
