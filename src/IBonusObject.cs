/// <summary>
/// An object that gives its own bonus when the blob touches it.
/// </summary>
public interface IBonusObject
{
    void Bonus();
}
