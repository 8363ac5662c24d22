/*
 * Wraps one value of any type so it is sent as an object whose only property is Value.
 */
namespace Transcoding.ClientTask
{
    /// <summary>
    /// 发给服务端接口的单值参数，序列化为 JSON
    /// </summary>
    public class SingleValueParameter<T>
    {
        public T Value { get; set; }

        public SingleValueParameter(T value)
        {
            Value = value;
        }
    }
}
