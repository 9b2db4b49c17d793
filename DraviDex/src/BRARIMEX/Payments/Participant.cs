/*
 * Three participant roles: None, Sender and Receiver.
 */
namespace BRARIMEX.Payments
{
    public enum Participant
    {
        None,
        Sender,
        Receiver
    }
}
