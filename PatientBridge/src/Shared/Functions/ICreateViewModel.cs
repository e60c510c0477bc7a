namespace PatientBridge.Shared.Functions
{
    /// <summary>
    /// Creates view models through the container, so their dependencies are resolved for them.
    /// </summary>
    public interface ICreateViewModel
    {
        TModel Create<TModel>(object createParamsAsAnonymousType);

        TModel Create<TModel>();

        void Release(object model);
    }
}
