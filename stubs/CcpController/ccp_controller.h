/* Stand-in CAN controller shared by the ECOM and RP1210 stand-ins (see ccp_controller.c). */
#include <stdint.h>

/* Hands one CAN frame from the host to the controller. Returns 1 and fills the reply frame when
   the controller answers, 0 when it stays silent. */
int ccp_frame(uint32_t id, const uint8_t data[8], uint32_t *reply_id, uint8_t reply[8]);

/* 1 while the adapter counts as plugged in (ccp_set_adapter). */
int ccp_adapter_present(void);
