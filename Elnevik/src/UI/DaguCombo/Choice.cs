namespace DaguCombo
{
    /// <summary>
    /// One item of a DaguComboView: Label is shown, DialogSub below it in the choice dialog (and
    /// searched too), Icon at its left; Value is what the owner of the combo works with.
    /// </summary>
    public class Choice
    {
        public string Label { get; set; }

        public object Value { get; set; }

        public string Icon { get; set; }

        public string DialogSub { get; set; }

        public override string ToString() => Label;
    }
}
