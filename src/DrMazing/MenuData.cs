
/*
 * Pairs a piece of menu text with a MenuStates value, set through either constructor or the public
 * setters.
 */
namespace DrMazing
{
    public class MenuData
    {
        public MenuData()
        {

        }

        public MenuData(string stateText, MenuStates state)
        {
            StateText = stateText;
            State = state;
        }

        public string StateText { get; set; }
        public MenuStates State { get; set; }
    }
}
