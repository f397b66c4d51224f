/*
 * Three priority levels ordered Low, Medium, High, so comparing numeric values follows priority.
 */
namespace Finetuner.Models
{
    public enum Priority
    {
        Low,
        Medium,
        High,
    }
}
