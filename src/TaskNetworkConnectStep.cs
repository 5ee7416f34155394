/*
 * Network connection steps, from sign-in through session create, search and join, with error
 * states.
 */
namespace TormeBex
{
    public enum TaskNetworkConnectStep
    {
        Signin,
        Match,
        Connect,
        SessionCreate,
        SessionCreateError,
        SessionSearch,
        SessionSearchError,
        SessionSelect,
        SessionJoin,
        SessionJoinError,
    }
}
