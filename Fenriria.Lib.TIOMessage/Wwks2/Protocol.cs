/*
 * Enums for the Wwks2 protocol: subscriber kinds and pack availability.
 */
namespace Fenriria.Lib.TIOMessage.Wwks2
{
  public enum SubscriberType
  {
    IMS,
    Robot
  }

  public enum PackState
  {
    Available,
    NotAvailable
  }
}
