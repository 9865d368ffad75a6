/*
 * Empty class: it has only a public parameterless constructor and no members.
 */
namespace IxbeNo.Core.SCM.DRP
{
    public class Consts
    {
        public Consts() { 
        }
    }
}
