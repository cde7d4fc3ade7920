// Side of a paired part (eyes, shoes, earrings...): the index of AvatarController's pair and of the LR buttons
public enum PairMode
{
    Left = 0,
    Right = 1,
    Both = 2
}
