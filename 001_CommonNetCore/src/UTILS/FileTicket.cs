/*
 * Bundles file entries with one operation to run on them, a success flag and a new GUID that
 * identifies the ticket.
 */
using System.Collections.Generic;

namespace CommonNetCore.UTILS;
[Serializable]
public class FileTicket
{
    public FileTicket()
    {
        TicketID = Guid.NewGuid().ToString();
        PathToDo = new List<FileElement>();

    }
    public string TicketID { get; set; }
    public List<FileElement> PathToDo { get; set; }
    public FileOperation Operation { get; set; }
    public bool IsSuccuessful { get; set; }
}
