namespace Scripts.Behavior
{
    /// <summary>
    /// What QueueControl needs of an animal on screen: sending it off once its time is up.
    /// </summary>
    public interface IAnimal
    {
        void MoveOutOfScene(float countDown);
    }
}
