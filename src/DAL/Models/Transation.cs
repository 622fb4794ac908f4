using System;

namespace Resto.Front.Api.SelmeLix.DAL.Models;
/// <summary>
/// A loyalty report for an order that could not be sent at once; TransactionManager resends it
/// until the service answers.
/// </summary>
internal class Transation
{
    public int Id { get; set; }
    public Guid OrderId { get; set; }
    public string QRHash { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? LastTryAt { get; set; }
    public bool IsSent { get; set; }
    public bool IsSuccess { get; set; }
}
