namespace Caldelor.Business.Mobile.Data.Models;

/// <summary>
/// LocalId is the key in the phone's own store; CloudId is the id the web API returned. Either is
/// null until that store has the item.
/// </summary>
public abstract class Identified
{
    public Guid? LocalId { get; set; }
    public Guid? CloudId { get; set; }
}
