
namespace MovieMaker.PropertyEditModule.ViewModels
{
    /// <summary>
    /// 点击空档的属性编辑
    /// </summary>
    public enum EmptyType
    {
        /// <summary>
        /// 未找到 
        /// </summary>
        NoMaterial = 0,
        /// <summary>
        /// 多项选中 
        /// </summary>
        MultipleSelected = 1,
        /// <summary>
        /// 该素材未找到 
        /// </summary>
        Notfound = 2
    }
}
