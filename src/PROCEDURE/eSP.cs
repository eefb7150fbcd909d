/// <summary>
/// Stored procedure names; mProcDS runs a member's name as the procedure.
/// </summary>
public enum eSP
{
    SP_COUNT
}
