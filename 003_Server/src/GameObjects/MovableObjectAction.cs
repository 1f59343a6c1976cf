/*
 * The change state of a field object as it is sent to clients.
 */
namespace Server.GameObjects
{
    public enum MovableObjectAction
    {   
        Nothing=0,
        Added=1,
        Moved=2,
        Removed=3
    }
}
