namespace CustomNetwork
{
    /// <summary>
    /// The Olympic top player: country, character, nickname and play time as "d/h/m/s".
    /// </summary>
    public class OlympicMVP
    {
        public string c;
        public int ch;
        public string n;
        public string t;
    }
}
