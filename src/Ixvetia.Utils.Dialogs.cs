/// <summary>
/// Byte-sized result telling which of a dialog's two actions was chosen.
/// </summary>
public enum DialogResult: byte{
    Primary_Action = 0,
    Seconday_Action = 1,
}
