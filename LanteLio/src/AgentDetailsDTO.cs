/*
 * Serializable holder for an agent's name, number, cell and email; the four-argument constructor
 * copies its arguments in, and the empty one leaves every property null.
 */
using System;

namespace LanteLio
{
    [Serializable]
   public class AgentDetailsDTO
    {
       public string Name { get; set; }
       public string Number { get; set; }
       public string Cell { get; set; }
       public string Email { get; set; }

       public AgentDetailsDTO(string pName, string pNumber, string pCell, string pEmail)
       {
           Name = pName;
           Number = pNumber;
           Cell = pCell;
           Email = pEmail;
       }
       public AgentDetailsDTO() { }
    }
}
