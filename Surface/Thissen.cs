/*
 * Holds a list of Triangulacion objects that starts out null.
 */
namespace Surface
{
    using System.Collections.Generic;
    
    public class Thissen
    {        
        public List<Triangulacion> Triangulaciones;

        public Thissen()
        {
            
        }
    }
}
