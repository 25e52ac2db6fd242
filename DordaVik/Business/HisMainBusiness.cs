namespace DordaVik.Business
{
    /// <summary>
    /// HIS主功能业务类
    /// </summary>
    class HisMainBusiness
    {
    }
}
