/*
 * Converts an event argument value, given a parameter, into another object.
 */
namespace MVVM.Commands
{
    public interface IEventArgsConverter
    {
        object Convert(object value, object parameter);
    }
}
