/// <summary>
/// Generic contract for template data that produces a new data instance of T.
/// </summary>
public interface ITemplateData<T>  {
	T CreateNewData();

}
